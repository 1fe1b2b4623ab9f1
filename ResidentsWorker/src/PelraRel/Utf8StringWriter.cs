using System.IO;
using System.Text;

namespace PelraRel
{
    /// <summary>
    /// A StringWriter that declares UTF-8, so an XmlWriter on it writes encoding="utf-8".
    /// </summary>
    public class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }
    }
}

/*
 * Estimates how wide text will be drawn on a display by adding up per-character pixel widths from
 * one of two tables, a normal font and a large font, and uses that total to decide whether the
 * text fits. HasOverflowOnRealDisplay compares the measured width with a limit chosen by the
 * half-width and floor-number flags. TruncateForRealDisplay and MaxCharsThatFit both call it
 * repeatedly, growing the text one character at a time until it no longer fits. All measuring
 * works on upper-cased text, and each overflow check writes its measurement to the console.
 */
using System;
using System.Collections.Generic;

namespace CallMeManager.TwoVoice.DisplayUtils
{
    public static class DisplayTextHelper
    {
        /// <summary>
        /// Normal-font widths in pixels, keyed by printable ASCII character; the space is not a
        /// key, so it is measured as wide as 'A'.
        /// </summary>
        static readonly Dictionary<char, int> charWidths = new Dictionary<char, int>
{
    {'!',6},{'"',8},{'#',17},{'$',13},{'%',19},{'&',16},{'\'',4},{'(',9},{')',9},
    {'*',12},{'+',11},{',',5},{'-',10},{'.',5},{'/',12},
    {'0',14},{'1',8},{'2',12},{'3',13},{'4',14},{'5',13},{'6',13},{'7',13},{'8',13},{'9',14},
    {':',5},{';',5},{'<',10},{'=',11},{'>',10},{'?',11},{'@',18},
    {'A',15},{'B',14},{'C',13},{'D',14},{'E',13},{'F',13},{'G',14},{'H',15},{'I',6},{'J',13},
    {'K',14},{'L',12},{'M',17},{'N',15},{'O',14},{'P',14},{'Q',14},{'R',14},{'S',13},{'T',13},
    {'U',15},{'V',15},{'W',23},{'X',14},{'Y',15},{'Z',13},{'[',9},{'\\',9},{']',9},{'^',8},{'_',11},
    {'`',6},{'a',12},{'b',13},{'c',11},{'d',13},{'e',12},{'f',9},{'g',12},{'h',13},{'i',6},{'j',7},
    {'k',12},{'l',6},{'m',20},{'n',13},{'o',12},{'p',13},{'q',13},{'r',10},{'s',10},{'t',9},
    {'u',13},{'v',13},{'w',17},{'x',12},{'y',12},{'z',11},{'{',10},{'|',5},{'}',10},{'~',14}
};

        /// <summary>
        /// Large-font widths, used instead of charWidths when isLargeFont is true.
        /// </summary>
        static readonly Dictionary<char, int> charWidthsLarge = new Dictionary<char, int>()
{
    {'!',7},{'"',9},{'#',22},{'$',16},{'%',24},{'&',20},{'\'',5},{'(',11},{')',11},
    {'*',15},{'+',14},{',',6},{'-',12},{'.',6},{'/',15},
    {'0',17},{'1',10},{'2',16},{'3',16},{'4',17},{'5',16},{'6',17},{'7',16},{'8',16},{'9',17},
    {':',7},{';',7},{'<',13},{'=',13},{'>',13},{'?',14},{'@',23},
    {'A',18},{'B',17},{'C',17},{'D',18},{'E',16},{'F',16},{'G',17},{'H',19},{'I',8},{'J',16},
    {'K',18},{'L',15},{'M',21},{'N',19},{'O',17},{'P',17},{'Q',17},{'R',18},{'S',16},{'T',17},
    {'U',18},{'V',18},{'W',28},{'X',18},{'Y',18},{'Z',16},{'[',11},{'\\',11},{']',11},{'^',9},{'_',13},
    {'`',7},{'a',15},{'b',16},{'c',13},{'d',16},{'e',15},{'f',11},{'g',14},{'h',16},{'i',7},{'j',9},
    {'k',15},{'l',8},{'m',24},{'n',16},{'o',15},{'p',16},{'q',16},{'r',12},{'s',13},{'t',11},
    {'u',16},{'v',16},{'w',21},{'x',15},{'y',15},{'z',14},{'{',12},{'|',6},{'}',12},{'~',17}
};

        /// <summary>
        /// Returns the longest upper-cased prefix of txtData that neither overflows the display nor
        /// exceeds lineLength characters. For example, "hello" with lineLength 3 gives "HEL"
        /// (normal font 15+13+12 = 40 px, inside every limit). A lineLength of zero or less still
        /// keeps the first character if it fits, because the length check runs after that character
        /// is added.
        /// </summary>
        public static string TruncateForRealDisplay(string txtData, int lineLength, bool isLargeFont, bool isHalfWidth, bool isFloorNoVisible)
        {
            if (string.IsNullOrEmpty(txtData))
                return "";

            txtData = txtData.ToUpper();

            string currentText = "";

            foreach (char ch in txtData)
            {
                string testText = currentText + ch;

                // Prova aggiungendo un nuovo carattere
                if (HasOverflowOnRealDisplay(testText, isLargeFont, isHalfWidth, isFloorNoVisible))
                    break; // uscito da limite dispaly - termino

                currentText = testText; // valore non ha superato il limite. lo uso come valore corrente e riprendo

                // The length check comes after the overflow check, so the result never exceeds
                // lineLength characters and the loop stops as soon as that count is reached.
                if (currentText.Length >= lineLength)
                    break;
            }

            return currentText;
        }
        /// <summary>
        /// Upper-cases the text and then sums the widths; any character missing from the table,
        /// such as a space or an accented letter, counts as wide as 'A'. Empty text measures 0, and
        /// null text throws.
        /// </summary>
        public static int MeasureTextOnDisplay(string text, bool isLargeFont)
        {
            int totalWidth = 0;

            foreach (char c in text.ToUpper())
            {
                if (isLargeFont)
                {
                    totalWidth += charWidthsLarge.ContainsKey(c) ? charWidthsLarge[c] : charWidthsLarge['A'];
                }
                else
                {
                    totalWidth += charWidths.ContainsKey(c) ? charWidths[c] : charWidths['A'];
                }
            }

            return totalWidth;
        }
        public static bool HasOverflowOnRealDisplay(string text, bool isLargeFont, bool isHalfWidth, bool isFloorNoVisible)
        {
            // Limits in pixels are 296 at full width or 148 at half width, reduced to 226 or 78
            // when the floor number is shown.
            int maxWidth = isHalfWidth ? 148 : 296;
            if (isFloorNoVisible)
                maxWidth = isHalfWidth ? 78 : 226;

            int displayWidth = MeasureTextOnDisplay(text, isLargeFont);
            Console.WriteLine(String.Format("Text '{0}' measures {1}px, max {2}px", text, displayWidth, maxWidth));

            // The comparison is strictly greater, so text that exactly reaches the limit still
            // fits.
            return displayWidth > maxWidth;
        }
        /// <summary>
        /// Counts how many copies of ch fit side by side. For example, 'W' in the normal font at
        /// full width without a floor number gives 12, since 12×23 = 276 fits and 13×23 = 299
        /// exceeds 296. It returns 0 when a single character already overflows, and the loop always
        /// ends because every table width is positive.
        /// </summary>
        public static int MaxCharsThatFit(char ch, bool isLargeFont, bool isHalfWidth, bool isFloorNoVisible)
        {
            int charsCount = 1;
            while (!HasOverflowOnRealDisplay(new string(ch, charsCount), isLargeFont, isHalfWidth, isFloorNoVisible))
                charsCount++; // Incrementa finché non supera i limiti 

            return charsCount - 1; // Restituisci l'ultimo numero che non supera il limite 
        }
    }
}

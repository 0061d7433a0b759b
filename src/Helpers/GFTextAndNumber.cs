using System.Text;

namespace EddsXNAPatternsV2.GarbageFree
{
    /// <summary>
    /// A fixed prefix followed by a number field of a set width, kept in one StringBuilder that is
    /// refilled in place, so HUD text can change every frame without making new strings.
    /// </summary>
    public class GFTextAndNumber
    {
        public StringBuilder strbuild;

        readonly string prefix;
        readonly int digits;

        public GFTextAndNumber(string prefix, int digits)
        {
            this.prefix = prefix;
            this.digits = digits;
            strbuild = new StringBuilder(prefix.Length + digits);
            SetNumberRightAligned(0);
        }

        public GFTextAndNumber(int digits)
            : this("", digits)
        {
        }

        /// <summary>The number, padded on the left with spaces to the field width.</summary>
        public void SetNumberRightAligned(int number)
        {
            Begin();
            AppendNumber(number, digits, ' ');
        }

        /// <summary>The number as two digits, with a leading zero below 10.</summary>
        public void SetTwoDigitNumber(int number)
        {
            Begin();
            AppendNumber(number, 2, '0');
        }

        /// <summary>
        /// A packed time, minutes * 10000 + seconds * 100 + hundredths, shown as m:ss.hh and
        /// right-aligned in the field.
        /// </summary>
        public void SetTimer(int packedTime)
        {
            Begin();
            // The minutes take whatever the six characters of ":ss.hh" leave of the field.
            AppendNumber(packedTime / 10000, digits - 6, ' ');
            strbuild.Append(':');
            AppendNumber((packedTime / 100) % 100, 2, '0');
            strbuild.Append('.');
            AppendNumber(packedTime % 100, 2, '0');
        }

        void Begin()
        {
            strbuild.Clear();
            strbuild.Append(prefix);
        }

        /// <summary>
        /// Appends a non-negative number in a field of the given width, padded with pad; a number
        /// too wide for the field is written whole.
        /// </summary>
        void AppendNumber(int number, int width, char pad)
        {
            if (number < 0)
                number = 0;
            int numberDigits = 1;
            for (int n = number; n >= 10; n /= 10)
                numberDigits++;
            for (int i = numberDigits; i < width; i++)
                strbuild.Append(pad);
            int start = strbuild.Length;
            strbuild.Append('0', numberDigits);
            for (int i = numberDigits - 1; i >= 0; i--)
            {
                strbuild[start + i] = (char)('0' + number % 10);
                number /= 10;
            }
        }
    }
}

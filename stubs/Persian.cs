// Stand-in for RTLTMPro and UPersian (not their code), sharing one small Persian shaper: letters
// take their joined presentation forms, then the text is reversed for a left-to-right renderer,
// with runs of digits and Latin kept in reading order.
using System;
using System.Linq;
using System.Text;

namespace StandIn
{
    public static class PersianShaper
    {
        // Each letter and its isolated form; the final, initial and medial forms follow it.
        const string Letters = "اآأإؤئبپتثجچحخدذرزژسشصضطظعغفقکكگلمنوهیية";
        static readonly int[] Isolated =
        {
            0xFE8D, 0xFE81, 0xFE83, 0xFE87, 0xFE85, 0xFE89, 0xFE8F, 0xFB56, 0xFE95, 0xFE99, 0xFE9D, 0xFB7A, 0xFEA1, 0xFEA5,
            0xFEA9, 0xFEAB, 0xFEAD, 0xFEAF, 0xFB8A, 0xFEB1, 0xFEB5, 0xFEB9, 0xFEBD, 0xFEC1, 0xFEC5, 0xFEC9, 0xFECD, 0xFED1,
            0xFED5, 0xFB8E, 0xFED9, 0xFB92, 0xFEDD, 0xFEE1, 0xFEE5, 0xFEED, 0xFEE9, 0xFBFC, 0xFEF1, 0xFE93
        };
        // These join only to the letter before them.
        const string RightJoining = "اآأإؤدذرزژوة";

        static bool JoinsNext(char c) => Letters.IndexOf(c) >= 0 && RightJoining.IndexOf(c) < 0;

        public static string Fix(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var shaped = new char[text.Length];
            for (var i = 0; i < text.Length; i++)
            {
                var index = Letters.IndexOf(text[i]);
                if (index < 0)
                {
                    shaped[i] = text[i];
                    continue;
                }
                var before = i > 0 && JoinsNext(text[i - 1]);
                var after = i + 1 < text.Length && Letters.IndexOf(text[i + 1]) >= 0 && JoinsNext(text[i]);
                var form = before ? (after ? 3 : 1) : (after ? 2 : 0);
                shaped[i] = (char)(Isolated[index] + form);
            }
            var result = new StringBuilder();
            var run = new StringBuilder();
            foreach (var c in shaped.Reverse())
            {
                if (char.IsDigit(c) || char.IsLetter(c) && c < 0x0590)
                {
                    run.Insert(0, c);
                    continue;
                }
                result.Append(run).Append(c);
                run.Clear();
            }
            return result.Append(run).ToString();
        }
    }
}

namespace RTLTMPro
{
    public class RTLSupport
    {
        public string FixRTL(string input) => StandIn.PersianShaper.Fix(input);
    }

    public static class RTLSupportExtensions
    {
        public static string ArrayToString(this char[] chars) => new string(chars);
    }
}

namespace UPersian.Components
{
    /// <summary>
    /// A Text that keeps the given string in BaseText and shows it shaped.
    /// </summary>
    public class RtlText : UnityEngine.UI.Text
    {
        private string _shown = "";

        public string BaseText { get; private set; } = "";

        public override string text
        {
            get => _shown;
            set
            {
                BaseText = value;
                _shown = StandIn.PersianShaper.Fix(value);
            }
        }
    }
}

namespace UPersian.Utils
{
    public static class UPersianUtils
    {
        public static string RtlFix(string text) => StandIn.PersianShaper.Fix(text);
    }
}

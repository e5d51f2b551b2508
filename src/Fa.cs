using System.Collections.Generic;
using System.Text;

/// <summary>
/// Prepares Persian text for a renderer that draws left to right and does not join letters: each
/// letter takes its joined presentation form and the line is put in visual order.
/// </summary>
public static class Fa
{
    // One row per letter: letter, isolated, final, initial, medial. Letters that never join to the
    // next one have no initial or medial form (0).
    private static readonly int[,] __forms =
    {
        { 0x0621, 0xFE80, 0,      0,      0      },   // ء
        { 0x0622, 0xFE81, 0xFE82, 0,      0      },   // آ
        { 0x0623, 0xFE83, 0xFE84, 0,      0      },   // أ
        { 0x0624, 0xFE85, 0xFE86, 0,      0      },   // ؤ
        { 0x0625, 0xFE87, 0xFE88, 0,      0      },   // إ
        { 0x0626, 0xFE89, 0xFE8A, 0xFE8B, 0xFE8C },   // ئ
        { 0x0627, 0xFE8D, 0xFE8E, 0,      0      },   // ا
        { 0x0628, 0xFE8F, 0xFE90, 0xFE91, 0xFE92 },   // ب
        { 0x0629, 0xFE93, 0xFE94, 0,      0      },   // ة
        { 0x062A, 0xFE95, 0xFE96, 0xFE97, 0xFE98 },   // ت
        { 0x062B, 0xFE99, 0xFE9A, 0xFE9B, 0xFE9C },   // ث
        { 0x062C, 0xFE9D, 0xFE9E, 0xFE9F, 0xFEA0 },   // ج
        { 0x062D, 0xFEA1, 0xFEA2, 0xFEA3, 0xFEA4 },   // ح
        { 0x062E, 0xFEA5, 0xFEA6, 0xFEA7, 0xFEA8 },   // خ
        { 0x062F, 0xFEA9, 0xFEAA, 0,      0      },   // د
        { 0x0630, 0xFEAB, 0xFEAC, 0,      0      },   // ذ
        { 0x0631, 0xFEAD, 0xFEAE, 0,      0      },   // ر
        { 0x0632, 0xFEAF, 0xFEB0, 0,      0      },   // ز
        { 0x0633, 0xFEB1, 0xFEB2, 0xFEB3, 0xFEB4 },   // س
        { 0x0634, 0xFEB5, 0xFEB6, 0xFEB7, 0xFEB8 },   // ش
        { 0x0635, 0xFEB9, 0xFEBA, 0xFEBB, 0xFEBC },   // ص
        { 0x0636, 0xFEBD, 0xFEBE, 0xFEBF, 0xFEC0 },   // ض
        { 0x0637, 0xFEC1, 0xFEC2, 0xFEC3, 0xFEC4 },   // ط
        { 0x0638, 0xFEC5, 0xFEC6, 0xFEC7, 0xFEC8 },   // ظ
        { 0x0639, 0xFEC9, 0xFECA, 0xFECB, 0xFECC },   // ع
        { 0x063A, 0xFECD, 0xFECE, 0xFECF, 0xFED0 },   // غ
        { 0x0641, 0xFED1, 0xFED2, 0xFED3, 0xFED4 },   // ف
        { 0x0642, 0xFED5, 0xFED6, 0xFED7, 0xFED8 },   // ق
        { 0x0643, 0xFED9, 0xFEDA, 0xFEDB, 0xFEDC },   // ك
        { 0x0644, 0xFEDD, 0xFEDE, 0xFEDF, 0xFEE0 },   // ل
        { 0x0645, 0xFEE1, 0xFEE2, 0xFEE3, 0xFEE4 },   // م
        { 0x0646, 0xFEE5, 0xFEE6, 0xFEE7, 0xFEE8 },   // ن
        { 0x0647, 0xFEE9, 0xFEEA, 0xFEEB, 0xFEEC },   // ه
        { 0x0648, 0xFEED, 0xFEEE, 0,      0      },   // و
        { 0x0649, 0xFEEF, 0xFEF0, 0,      0      },   // ى
        { 0x064A, 0xFEF1, 0xFEF2, 0xFEF3, 0xFEF4 },   // ي
        { 0x067E, 0xFB56, 0xFB57, 0xFB58, 0xFB59 },   // پ
        { 0x0686, 0xFB7A, 0xFB7B, 0xFB7C, 0xFB7D },   // چ
        { 0x0698, 0xFB8A, 0xFB8B, 0,      0      },   // ژ
        { 0x06A9, 0xFB8E, 0xFB8F, 0xFB90, 0xFB91 },   // ک
        { 0x06AF, 0xFB92, 0xFB93, 0xFB94, 0xFB95 },   // گ
        { 0x06C0, 0xFBA4, 0xFBA5, 0,      0      },   // ۀ
        { 0x06CC, 0xFBFC, 0xFBFD, 0xFBFE, 0xFBFF },   // ی
    };

    private static readonly Dictionary<char, int> __rows = BuildRows();

    public static string faConvert(this string text)
    {
        if (text == null)
        {
            return text;
        }
        for (int i = 0; i < text.Length; i++)
        {
            if (IsArabicLetter(text[i]))
            {
                return VisualOrder(Shape(text));
            }
        }
        return text;
    }

    private static Dictionary<char, int> BuildRows()
    {
        Dictionary<char, int> rows = new Dictionary<char, int>();
        for (int r = 0; r < __forms.GetLength(0); r++)
        {
            rows[(char)__forms[r, 0]] = r;
        }
        return rows;
    }

    private static bool IsArabicLetter(char c)
    {
        return char.IsLetter(c) && ((c >= '\u0600' && c <= '\u06FF') || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF'));
    }

    // column 2 (final) joins to the previous letter, column 3 (initial) to the next one
    private static bool Joins(string line, int i, int column)
    {
        int row;
        return i >= 0 && i < line.Length && __rows.TryGetValue(line[i], out row) && __forms[row, column] != 0;
    }

    private static string Shape(string line)
    {
        StringBuilder sb = new StringBuilder(line.Length);
        for (int i = 0; i < line.Length; i++)
        {
            int row;
            if (!__rows.TryGetValue(line[i], out row))
            {
                sb.Append(line[i]);
                continue;
            }
            bool joinPrev = Joins(line, i, 2) && Joins(line, i - 1, 3);
            bool joinNext = Joins(line, i, 3) && Joins(line, i + 1, 2);
            sb.Append((char)__forms[row, joinPrev ? (joinNext ? 4 : 2) : (joinNext ? 3 : 1)]);
        }
        return sb.ToString();
    }

    private static bool IsLtr(char c)
    {
        return char.IsDigit(c) || (char.IsLetter(c) && !IsArabicLetter(c));
    }

    // Reverses the line, keeping each run of Latin letters and digits (with the spaces and
    // punctuation inside it) in reading order.
    private static string VisualOrder(string line)
    {
        List<string> parts = new List<string>();
        int i = 0;
        while (i < line.Length)
        {
            int end = i;
            if (IsLtr(line[i]))
            {
                for (int j = i; j < line.Length && !IsArabicLetter(line[j]); j++)
                {
                    if (IsLtr(line[j]))
                    {
                        end = j;
                    }
                }
            }
            parts.Add(line.Substring(i, end - i + 1));
            i = end + 1;
        }
        parts.Reverse();
        return string.Concat(parts);
    }
}

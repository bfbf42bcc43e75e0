/*
 * Nine config variables live in native memory behind static pointers, which stay null until the
 * per-process start-up calls ConstructTitleFormat, ConstructFont and ConstructIntegers, in that
 * order. Each getter and setter reads or writes the value in place at a fixed offset, so the next
 * read anywhere sees a write at once with no notification, and callers such as prefPage refresh
 * the panel themselves.
 */
using System.Text;

namespace superquick
{
    /// <summary>
    /// The component's settings: config variables in the player's registry, built by the module's
    /// start-up. prefPage writes them, ManagerWin.loadSettings reads them, and the player saves and
    /// restores them through the client's config.
    /// </summary>
    internal static unsafe class settings
    {
        internal static cfg_string* titleFormat;
        internal static cfg_string* font;
        internal static cfg_int* backgroundColor;
        internal static cfg_int* textColor;
        internal static cfg_int* borderStyle;
        internal static cfg_int* emptyQueue;
        internal static cfg_int* moveFiles;
        internal static cfg_int* focusFiles;
        internal static cfg_int* startPlayback;

        internal static void ConstructTitleFormat()
        {
            titleFormat = NewString("0c5d6a4e-8f1b-4c3a-9e27-5b1d2f3a4c01", "%artist% - %title%");
        }

        internal static void ConstructFont()
        {
            // The stored font text is parsed with FontConverter.ConvertFromInvariantString, so the
            // default and every stored value must keep that invariant "name, size" form.
            font = NewString("0c5d6a4e-8f1b-4c3a-9e27-5b1d2f3a4c02", "Microsoft Sans Serif, 8.25pt");
        }

        internal static void ConstructIntegers()
        {
            // Colours are kept as ToArgb values and read back with Color.FromArgb, so these
            // defaults are opaque white and opaque black; the border style is kept as the enum's
            // integer value.
            backgroundColor = NewInteger("0c5d6a4e-8f1b-4c3a-9e27-5b1d2f3a4c03", unchecked((int)0xFFFFFFFF));
            textColor = NewInteger("0c5d6a4e-8f1b-4c3a-9e27-5b1d2f3a4c04", unchecked((int)0xFF000000));
            borderStyle = NewInteger("0c5d6a4e-8f1b-4c3a-9e27-5b1d2f3a4c05", (int)System.Windows.Forms.BorderStyle.Fixed3D);
            // The four options default to off; they are stored as 1 or 0, and every reader tests
            // for nonzero.
            emptyQueue = NewInteger("0c5d6a4e-8f1b-4c3a-9e27-5b1d2f3a4c06", 0);
            moveFiles = NewInteger("0c5d6a4e-8f1b-4c3a-9e27-5b1d2f3a4c07", 0);
            focusFiles = NewInteger("0c5d6a4e-8f1b-4c3a-9e27-5b1d2f3a4c08", 0);
            startPlayback = NewInteger("0c5d6a4e-8f1b-4c3a-9e27-5b1d2f3a4c09", 0);
        }

        /// <summary>The text is the pfc string 24 bytes into the variable.</summary>
        internal static string GetText(cfg_string* variable)
        {
            return Module1.GetStringText((pfc.er*)((nint)variable + 24));
        }

        internal static void SetText(cfg_string* variable, string value)
        {
            Module1.SetStringText((pfc.er*)((nint)variable + 24), value);
        }

        internal static int GetValue(cfg_int* variable)
        {
            // The integer sits 24 bytes into the variable, the same offset that SetValue writes.
            return *(int*)((nint)variable + 24);
        }

        internal static void SetValue(cfg_int* variable, int value)
        {
            *(int*)((nint)variable + 24) = value;
        }

        private static cfg_string* NewString(string guid, string defaultValue)
        {
            cfg_string* variable = (cfg_string*)Module1.malloc((uint)sizeof(cfg_string));
            _GUID id = new _GUID(guid);
            // The appended "\0" makes the UTF-8 bytes a terminated C string, and fixed pins them
            // while the constructor reads them.
            fixed (byte* text = Encoding.UTF8.GetBytes(defaultValue + "\0"))
            {
                Module1.ConstructConfigString(variable, &id, (sbyte*)text);
            }
            return variable;
        }

        private static cfg_int* NewInteger(string guid, int defaultValue)
        {
            cfg_int* variable = (cfg_int*)Module1.malloc((uint)sizeof(cfg_int));
            _GUID id = new _GUID(guid);
            Module1.ConstructConfigInt(variable, &id, defaultValue);
            return variable;
        }
    }
}

/*
 * Opens the preferences page inside a host form and finds its controls by name, checking that they
 * show the stored settings and that edits are stored at once and reach an open panel.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using superquick;
using Xunit;

/// <summary>The preferences page as the player shows it.</summary>
public unsafe class PrefPageTests
{
    /// <summary>
    /// Searches nested controls too, and takes the first one with the name.
    /// </summary>
    private static T Find<T>(Form page, string name) where T : Control => (T)page.Controls.Find(name, true)[0];

    /// <summary>
    /// The page comes back as a window handle, which FromHandle maps to its managed Form.
    /// </summary>
    private static Form OpenPage(Form host) => (Form)Control.FromHandle((System.IntPtr)Module1.CreatePreferencesPage(null, (HWND__*)host.Handle));

    [Fact]
    public void PageOpensShowingTheStoredSettings()
    {
        TestPlayer.Start();
        settings.SetText(settings.titleFormat, "%album%");
        settings.SetText(settings.font, "Arial, 12pt");
        settings.SetValue(settings.backgroundColor, Color.Red.ToArgb());
        settings.SetValue(settings.borderStyle, (int)BorderStyle.None);
        settings.SetValue(settings.moveFiles, 1);
        using (Form host = new Form())
        using (Form page = OpenPage(host))
        {
            Assert.Equal("%album%", Find<TextBox>(page, "titleFormat").Text);
            Assert.Equal(Color.Red.ToArgb(), Find<PictureBox>(page, "bgColor").BackColor.ToArgb());
            // The text colour is not set by this test, and it shows black.
            Assert.Equal(Color.Black.ToArgb(), Find<PictureBox>(page, "textColor").BackColor.ToArgb());
            Label fontExample = Find<Label>(page, "fontExample");
            // The size comes from "Arial, 12pt", and the label's text is compared with its own
            // font name, so the check holds whatever face the system resolves.
            Assert.Equal((12f, fontExample.Font.Name), (fontExample.Font.Size, fontExample.Text));
            Assert.Equal(BorderStyle.None, Find<ComboBox>(page, "borderSelection").SelectedItem);
            // Only moveFiles was set, so only the second of the four boxes is checked.
            Assert.Equal(new[] { false, true, false, false }, new[] { "emptyQueueCheckBox", "moveCheckBox", "focusCheckBox", "queuePlayCheckBox" }
                .Select(name => Find<CheckBox>(page, name).Checked));
        }
    }

    [Fact]
    public void ChangesAreStoredAndReachAnOpenPanel()
    {
        TestPlayer.Start();
        using (Form host = new Form())
        using (Form page = OpenPage(host))
        {
            ListBox list = PanelTests.OpenPanel(host);
            try
            {
                Host.AddToQueue(1, new[] { 1 });
                Find<TextBox>(page, "titleFormat").Text = "%album%";
                Find<ComboBox>(page, "borderSelection").SelectedItem = BorderStyle.FixedSingle;
                Find<CheckBox>(page, "focusCheckBox").Checked = true;
                // Setting the control properties is enough; no apply step is needed before the
                // settings hold the new values.
                Assert.Equal(("%album%", (int)BorderStyle.FixedSingle, 1),
                    (settings.GetText(settings.titleFormat), settings.GetValue(settings.borderStyle), settings.GetValue(settings.focusFiles)));
                // The open panel re-renders u1 with the new "%album%" format and takes the new
                // border style.
                Assert.Equal(new[] { "album of u1" }, PanelTests.Entries(list));
                Assert.Equal(BorderStyle.FixedSingle, list.BorderStyle);
            }
            finally
            {
                Module1.DestroyPanelWindow(null);
            }
        }
    }
}

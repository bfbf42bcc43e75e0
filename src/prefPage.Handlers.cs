/*
 * The constructor fills the border list with every BorderStyle value, then loads each control from
 * the stored settings, and each handler writes its change back at once. Appearance changes also
 * call applyToPanel so an open panel reapplies its colours, font and border, while a title-format
 * change reloads the queue instead. The four option boxes only store their value, which is read
 * later when the context command or the queue callback runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using superquick;

/// <summary>
/// The page shows the settings of namespace superquick and stores each change into them; an open
/// Queue Manager panel shows the change at once.
/// </summary>
public partial class prefPage
{
    public unsafe prefPage()
    {
        this.InitializeComponent();
        // The list holds the enum values themselves, so SelectedItem can be set and read back as a
        // BorderStyle.
        foreach (BorderStyle style in Enum.GetValues(typeof(BorderStyle)))
        {
            this.borderSelection.Items.Add(style);
        }
        this.titleFormat.Text = settings.GetText(settings.titleFormat);
        this.bgColor.BackColor = Color.FromArgb(settings.GetValue(settings.backgroundColor));
        this.textColor.BackColor = Color.FromArgb(settings.GetValue(settings.textColor));
        // The font is rebuilt from its invariant text, and the example label shows its own name in
        // that font.
        this.showFont((Font)new FontConverter().ConvertFromInvariantString(settings.GetText(settings.font)));
        this.borderSelection.SelectedItem = (BorderStyle)settings.GetValue(settings.borderStyle);
        this.emptyQueueCheckBox.Checked = settings.GetValue(settings.emptyQueue) != 0;
        this.moveCheckBox.Checked = settings.GetValue(settings.moveFiles) != 0;
        this.focusCheckBox.Checked = settings.GetValue(settings.focusFiles) != 0;
        this.queuePlayCheckBox.Checked = settings.GetValue(settings.startPlayback) != 0;
    }

    void showFont(Font font)
    {
        this.fontExample.Font = font;
        this.fontExample.Text = font.Name;
    }

    static void applyToPanel()
    {
        if (ManagerWin.instanceExists)
        {
            ManagerWin.instance.loadSettings();
        }
    }

    private unsafe void titleFormat_TextChanged(object sender, EventArgs e)
    {
        // When the text is unchanged, nothing is written and the queue is not reloaded, so
        // assigning the stored text to the box causes no reload.
        if (this.titleFormat.Text == settings.GetText(settings.titleFormat))
        {
            return;
        }
        settings.SetText(settings.titleFormat, this.titleFormat.Text);
        if (ManagerWin.instanceExists)
        {
            ManagerWin.instance.reloadQueue();
        }
    }

    private unsafe void colorBox_Click(object sender, EventArgs e)
    {
        // Both colour boxes share this handler: the sender picks the setting, bgColor for the
        // background and any other box for the text colour, and a cancelled dialog changes
        // nothing.
        PictureBox box = (PictureBox)sender;
        this.colorChooser.Color = box.BackColor;
        if (this.colorChooser.ShowDialog() != DialogResult.OK)
        {
            return;
        }
        box.BackColor = this.colorChooser.Color;
        settings.SetValue(box == this.bgColor ? settings.backgroundColor : settings.textColor, this.colorChooser.Color.ToArgb());
        applyToPanel();
    }

    private unsafe void fontChangeButton_Click(object sender, EventArgs e)
    {
        this.fontChooser.Font = this.fontExample.Font;
        // The font dialog also picks the colour, so it is seeded with the text colour, and its
        // choice replaces that setting and swatch too.
        this.fontChooser.Color = this.textColor.BackColor;
        if (this.fontChooser.ShowDialog() != DialogResult.OK)
        {
            return;
        }
        this.showFont(this.fontChooser.Font);
        // The font is stored in invariant form so the constructor and loadSettings can parse it
        // back whatever the culture.
        settings.SetText(settings.font, new FontConverter().ConvertToInvariantString(this.fontChooser.Font));
        this.textColor.BackColor = this.fontChooser.Color;
        settings.SetValue(settings.textColor, this.fontChooser.Color.ToArgb());
        applyToPanel();
    }

    private unsafe void borderSelection_SelectedIndexChanged(object sender, EventArgs e)
    {
        settings.SetValue(settings.borderStyle, (int)(BorderStyle)this.borderSelection.SelectedItem);
        applyToPanel();
    }

    private unsafe void emptyQueueCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        // Stored as 1 or 0; the panel is not refreshed because loadSettings does not read this
        // option.
        settings.SetValue(settings.emptyQueue, this.emptyQueueCheckBox.Checked ? 1 : 0);
    }

    private unsafe void moveCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        settings.SetValue(settings.moveFiles, this.moveCheckBox.Checked ? 1 : 0);
    }

    private unsafe void focusCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        settings.SetValue(settings.focusFiles, this.focusCheckBox.Checked ? 1 : 0);
    }

    private unsafe void queuePlayCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        settings.SetValue(settings.startPlayback, this.queuePlayCheckBox.Checked ? 1 : 0);
    }
}

/*
 * Keeps a single borderless, topmost window that lists the playback queue. show() creates the form
 * on demand through the static instance and instanceExists fields, then shows and focuses it. The
 * constructor sets the flag, builds the list box, loads settings and fills the list; disposal
 * clears the flag so the next show() builds a fresh form. onQueueChanged either trims the top row
 * or reloads the list, depending on where the change came from.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using superquick;
using System.Collections;

public partial class ManagerWin : Form
{
    //Components
    private System.ComponentModel.IContainer components;
    private ListBox queueList;

    //Variables
    public static bool instanceExists = false;
    public static ManagerWin instance;
    //Control Functions
    public static void show()
    {
        // After disposal the flag is false, so a new form replaces the stale reference held in
        // instance.
        if (!instanceExists)
        {
            instance = new ManagerWin();
        }
        instance.Visible = true;
        instance.Focus();
    }

    public void onQueueChanged(playback_queue_callback.t_change_origin changeOrigin)
    {
        switch (changeOrigin)
        {
            case playback_queue_callback.t_change_origin.origin_alter_order:
                {

                    break;
                }
            case playback_queue_callback.t_change_origin.origin_offset_decrement://Last item played from queue
                {
                    // Removes only the first row rather than rebuilding the list; RemoveAt(0)
                    // throws if the list box is empty.
                    queueList.Items.RemoveAt(0);
                    break;
                }
            case playback_queue_callback.t_change_origin.origin_default://Queue emptied
                {
                    reloadQueue(uint.MaxValue);
                    break;
                }
            case playback_queue_callback.t_change_origin.origin_on_playback_edited://Item removed
                {
                    reloadQueue();
                    break;
                }
        }

    }
    public void reloadQueue()
    {
        // Passes 0, whereas the default-origin case in onQueueChanged passes uint.MaxValue.
        reloadQueue(0);
    }

    public ManagerWin()
    {
        try
        {
            // The flag is set before anything that can throw, so the catch path's Dispose can
            // reset it.
            ManagerWin.instanceExists = true;
            this.InitializeComponent();

            loadSettings();
            reloadQueue();
        }
        catch
        {
            // Releases the half-built form through the override, which clears instanceExists, before
            // rethrowing, so show() does not reuse a broken instance.
            Dispose(true);
            throw;
        }
    }
    void apl()
    {
        ManagerWin.instanceExists = false;

        if (this.components != null)
        {
            this.components.Dispose();
        }
    }

    //Form
    void InitializeComponent()
    {
        this.queueList = new ListBox();
        this.SuspendLayout();

        this.queueList.Dock = DockStyle.Fill;
        this.queueList.FormattingEnabled = true;
        this.queueList.IntegralHeight = false;
        this.queueList.Location = new Point(0, 0);
        this.queueList.Margin = new Padding(0, 0, 0, 3);
        this.queueList.Name = "queueList";
        this.queueList.SelectionMode = SelectionMode.MultiExtended;
        this.queueList.Size = new Size(150, 284);
        this.queueList.TabIndex = 1;

        this.AutoScaleDimensions = new SizeF(6.0f, 13.0f);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(150, 284);
        this.Controls.Add(this.queueList);
        this.FormBorderStyle = FormBorderStyle.None;
        this.KeyPreview = true;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new Size(150, 70);
        this.Name = "ManagerWin";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.Manual;
        this.Text = "Queue Manager";
        this.TopMost = true;
        this.KeyDown += new KeyEventHandler(ManagerWin_KeyDown);
        this.ResumeLayout(false);
    }
    private void ManagerWin_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Delete)
        {
            // KeyPreview is set in InitializeComponent, so Delete reaches the form even while the
            // list box has focus.
            removeButton_Click(sender, e);
        }
    }
    //Cleanup
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            try
            {
                // If apl throws, the finally block still runs base disposal, and the return keeps
                // the base from being disposed a second time.
                apl();
            }
            finally
            {
                base.Dispose(true);
            }
            return;
        }
        base.Dispose(false);
    }

}

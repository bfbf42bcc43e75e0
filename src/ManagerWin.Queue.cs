using System.Drawing;
using System.Windows.Forms;

using superquick;

/// <summary>
/// The panel's settings and its queue: the list shows the player's playback queue, each entry
/// formatted by the title-format setting, and Delete removes the selected entries.
/// </summary>
public partial class ManagerWin
{
    /// <summary>Applies the colours, the font and the border style to the list.</summary>
    internal unsafe void loadSettings()
    {
        this.queueList.BackColor = Color.FromArgb(settings.GetValue(settings.backgroundColor));
        this.queueList.ForeColor = Color.FromArgb(settings.GetValue(settings.textColor));
        this.queueList.Font = (Font)new FontConverter().ConvertFromInvariantString(settings.GetText(settings.font));
        this.queueList.BorderStyle = (BorderStyle)settings.GetValue(settings.borderStyle);
    }

    /// <summary>
    /// Refills the list from the player's queue and selects entry selected, if there is one.
    /// </summary>
    public unsafe void reloadQueue(uint selected)
    {
        playlist_manager* playlists = (playlist_manager*)Module1.GetPlayerService(playlist_manager.class_guid);
        titleformat_compiler* compiler = (titleformat_compiler*)Module1.GetPlayerService(titleformat_compiler.class_guid);
        pfc.w* queue = (pfc.w*)Module1.NewZeroed((uint)sizeof(pfc.w));
        pfc.er* title = (pfc.er*)Module1.NewZeroed((uint)sizeof(pfc.er));
        t_playback_queue_item item;
        ay script;
        this.queueList.BeginUpdate();
        try
        {
            this.queueList.Items.Clear();
            Module1.PlaylistManagerQueueGetContents(playlists, queue);
            Module1.TitleformatCompilerCompile(compiler, &script, (sbyte*)*(int*)((nint)settings.titleFormat + 28));
            uint count = Module1.GetQueueCount(queue);
            for (uint i = 0U; i < count; i++)
            {
                Module1.GetQueueItem(queue, i, &item);
                Module1.MetadbHandleFormatTitle((metadb_handle*)item.m_handle, (pfc.string_base*)title, (titleformat_object*)*(int*)&script);
                this.queueList.Items.Add(Module1.GetStringText(title));
                Module1.ahg(&item);
            }
            if (selected < count)
            {
                this.queueList.SelectedIndex = (int)selected;
            }
        }
        finally
        {
            this.queueList.EndUpdate();
            Module1.ClearQueueItemList(queue);
            Module1.ClearStringBuffer((pfc.aw*)title);
            Module1.free(queue);
            Module1.free(title);
        }
    }

    /// <summary>Removes the selected entries from the player's queue; with none selected, nothing.</summary>
    private unsafe void removeButton_Click(object sender, System.EventArgs e)
    {
        if (this.queueList.SelectedIndices.Count == 0)
        {
            return;
        }
        playlist_manager* playlists = (playlist_manager*)Module1.GetPlayerService(playlist_manager.class_guid);
        bit_array_bittable* mask = (bit_array_bittable*)Module1.NewZeroed((uint)sizeof(bit_array_bittable));
        try
        {
            Module1.ConstructBitTable(mask, (uint)this.queueList.Items.Count);
            foreach (int index in this.queueList.SelectedIndices)
            {
                Module1.BitTableSet(mask, (uint)index, true);
            }
            Module1.PlaylistManagerQueueRemoveMask(playlists, (bit_array_var*)mask);
        }
        finally
        {
            Module1.DestroyBitTable(mask);
            Module1.free(mask);
        }
    }
}

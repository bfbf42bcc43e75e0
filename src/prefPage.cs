/*
 * Builds a borderless preferences form with a title format box, two clickable color swatches, a
 * font sample with a change button, a border style list and four option checkboxes. Each control
 * forwards its edits to a handler, and both swatches share colorBox_Click.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public partial class prefPage : Form 
{
    private TextBox titleFormat;
    private TableLayoutPanel tableLayoutPanel1;
    private PictureBox bgColor;
    private ColorDialog colorChooser;
    private PictureBox textColor;
    private GroupBox fontGroup;
    private TableLayoutPanel tableLayoutPanel2;
    private FontDialog fontChooser;
    private Button fontChangeButton;
    private Label fontExample;
    private GroupBox groupBox1;
    private ComboBox borderSelection;
    private Label label2;
    private CheckBox focusCheckBox;
    private CheckBox moveCheckBox;
    private CheckBox queuePlayCheckBox;
    private CheckBox emptyQueueCheckBox;
    private Container components;

    void apm()
    {
        Container components = this.components;
        if (components != null)
        {
            components.Dispose();
        }
    }
    /// <summary>
    /// Layout is suspended on every container before its children are added and resumed afterwards,
    /// so sizing is computed once.
    /// </summary>
    void InitializeComponent()
    {
        this.titleFormat = new TextBox();
        this.tableLayoutPanel1 = new TableLayoutPanel();
        this.bgColor = new PictureBox();
        this.textColor = new PictureBox();
        this.emptyQueueCheckBox = new CheckBox();
        this.focusCheckBox = new CheckBox();
        this.moveCheckBox = new CheckBox();
        this.queuePlayCheckBox = new CheckBox();
        this.colorChooser = new ColorDialog();
        this.fontGroup = new GroupBox();
        this.tableLayoutPanel2 = new TableLayoutPanel();
        this.fontExample = new Label();
        this.fontChangeButton = new Button();
        this.fontChooser = new FontDialog();
        this.groupBox1 = new GroupBox();
        this.borderSelection = new ComboBox();
        this.label2 = new Label();
        GroupBox groupBox = new GroupBox();
        GroupBox groupBox2 = new GroupBox();
        Label label = new Label();
        Label label2 = new Label();
        GroupBox groupBox3 = new GroupBox();
        GroupBox groupBox4 = new GroupBox();
        groupBox.SuspendLayout();
        groupBox2.SuspendLayout();
        this.tableLayoutPanel1.SuspendLayout();
        ((ISupportInitialize)this.bgColor).BeginInit();
        ((ISupportInitialize)this.textColor).BeginInit();
        groupBox3.SuspendLayout();
        groupBox4.SuspendLayout();
        this.fontGroup.SuspendLayout();
        this.tableLayoutPanel2.SuspendLayout();
        this.groupBox1.SuspendLayout();
        base.SuspendLayout();
        groupBox.Controls.Add(this.titleFormat);
        groupBox.Location = new Point(12, 12);
        groupBox.Name = "titleformatGroup";
        groupBox.Size = new Size(477, 45);
        groupBox.TabIndex = 0;
        groupBox.TabStop = false;
        groupBox.Text = "Title Formating";
        this.titleFormat.Location = new Point(6, 19);
        this.titleFormat.Name = "titleFormat";
        this.titleFormat.Size = new Size(465, 20);
        this.titleFormat.TabIndex = 0;
        this.titleFormat.TextChanged += new EventHandler(this.titleFormat_TextChanged);
        groupBox2.AutoSize = true;
        groupBox2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        groupBox2.Controls.Add(this.tableLayoutPanel1);
        groupBox2.Location = new Point(12, 63);
        groupBox2.Name = "colorGroup";
        groupBox2.Size = new Size(201, 98);
        groupBox2.TabIndex = 1;
        groupBox2.TabStop = false;
        groupBox2.Text = "Colors (click to change)";
        this.tableLayoutPanel1.AutoSize = true;
        this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanel1.ColumnCount = 2;
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 55.26316f));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 44.73684f));
        this.tableLayoutPanel1.Controls.Add(label, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.bgColor, 1, 0);
        this.tableLayoutPanel1.Controls.Add(label2, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this.textColor, 1, 1);
        this.tableLayoutPanel1.Location = new Point(6, 19);
        this.tableLayoutPanel1.Margin = new Padding(3, 3, 20, 3);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 2;
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
        this.tableLayoutPanel1.Size = new Size(172, 60);
        this.tableLayoutPanel1.TabIndex = 0;
        label.AutoSize = true;
        label.Dock = DockStyle.Right;
        label.Location = new Point(27, 0);
        label.Name = "bgColorLabel";
        label.Size = new Size(65, 30);
        label.TabIndex = 0;
        label.Text = "Background";
        label.TextAlign = ContentAlignment.MiddleRight;
        this.bgColor.BackColor = SystemColors.AppWorkspace;
        this.bgColor.BorderStyle = BorderStyle.Fixed3D;
        this.bgColor.Dock = DockStyle.Fill;
        this.bgColor.Location = new Point(98, 3);
        this.bgColor.Name = "bgColor";
        this.bgColor.Size = new Size(71, 24);
        this.bgColor.TabIndex = 1;
        this.bgColor.TabStop = false;
        this.bgColor.Click += new EventHandler(this.colorBox_Click);
        label2.AutoSize = true;
        label2.Dock = DockStyle.Right;
        label2.Location = new Point(64, 30);
        label2.Name = "label1";
        label2.Size = new Size(28, 30);
        label2.TabIndex = 2;
        label2.Text = "Text";
        label2.TextAlign = ContentAlignment.MiddleRight;
        this.textColor.BackColor = Color.Gold;
        this.textColor.BorderStyle = BorderStyle.Fixed3D;
        this.textColor.Dock = DockStyle.Fill;
        this.textColor.Location = new Point(98, 33);
        this.textColor.Name = "textColor";
        this.textColor.Size = new Size(71, 24);
        this.textColor.TabIndex = 3;
        this.textColor.TabStop = false;
        this.textColor.Click += new EventHandler(this.colorBox_Click);
        groupBox3.Controls.Add(this.emptyQueueCheckBox);
        groupBox3.Controls.Add(this.focusCheckBox);
        groupBox3.Controls.Add(this.moveCheckBox);
        groupBox3.Location = new Point(12, 321);
        groupBox3.Name = "groupBox2";
        groupBox3.Size = new Size(477, 90);
        groupBox3.TabIndex = 4;
        groupBox3.TabStop = false;
        groupBox3.Text = "\"Play after current\"";
        this.emptyQueueCheckBox.AutoSize = true;
        this.emptyQueueCheckBox.Location = new Point(6, 19);
        this.emptyQueueCheckBox.Name = "emptyQueueCheckBox";
        this.emptyQueueCheckBox.Size = new Size(245, 17);
        this.emptyQueueCheckBox.TabIndex = 2;
        this.emptyQueueCheckBox.Text = "Empty queue when \"play after current\" is used";
        this.emptyQueueCheckBox.UseVisualStyleBackColor = true;
        this.emptyQueueCheckBox.CheckedChanged += new EventHandler(this.emptyQueueCheckBox_CheckedChanged);
        this.focusCheckBox.AutoSize = true;
        this.focusCheckBox.Location = new Point(6, 65);
        this.focusCheckBox.Name = "focusCheckBox";
        this.focusCheckBox.Size = new Size(280, 17);
        this.focusCheckBox.TabIndex = 1;
        this.focusCheckBox.Text = "Focus files after moving/copying (may cause scrolling)";
        this.focusCheckBox.UseVisualStyleBackColor = true;
        this.focusCheckBox.CheckedChanged += new EventHandler(this.focusCheckBox_CheckedChanged);
        this.moveCheckBox.AutoSize = true;
        this.moveCheckBox.Location = new Point(6, 42);
        this.moveCheckBox.Name = "moveCheckBox";
        this.moveCheckBox.Size = new Size(434, 17);
        this.moveCheckBox.TabIndex = 0;
        this.moveCheckBox.Text = "Move files after current playing item instead of copying if files are from the same playlist.";
        this.moveCheckBox.UseVisualStyleBackColor = true;
        this.moveCheckBox.CheckedChanged += new EventHandler(this.moveCheckBox_CheckedChanged);
        groupBox4.Controls.Add(this.queuePlayCheckBox);
        groupBox4.Location = new Point(12, 417);
        groupBox4.Name = "groupBox3";
        groupBox4.Size = new Size(477, 43);
        groupBox4.TabIndex = 5;
        groupBox4.TabStop = false;
        groupBox4.Text = "Misc";
        this.queuePlayCheckBox.AutoSize = true;
        this.queuePlayCheckBox.Location = new Point(6, 19);
        this.queuePlayCheckBox.Name = "queuePlayCheckBox";
        this.queuePlayCheckBox.Size = new Size(367, 17);
        this.queuePlayCheckBox.TabIndex = 0;
        this.queuePlayCheckBox.Text = "Start playback when queue is created and there is nothing playing (risky)";
        this.queuePlayCheckBox.UseVisualStyleBackColor = true;
        this.queuePlayCheckBox.CheckedChanged += new EventHandler(this.queuePlayCheckBox_CheckedChanged);
        this.colorChooser.AnyColor = true;
        this.colorChooser.FullOpen = true;
        this.fontGroup.AutoSize = true;
        this.fontGroup.Controls.Add(this.tableLayoutPanel2);
        this.fontGroup.Location = new Point(216, 63);
        this.fontGroup.Name = "fontGroup";
        this.fontGroup.Size = new Size(273, 46);
        this.fontGroup.TabIndex = 2;
        this.fontGroup.TabStop = false;
        this.fontGroup.Text = "Font";
        this.tableLayoutPanel2.ColumnCount = 2;
        this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 77.52809f));
        this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 22.47191f));
        this.tableLayoutPanel2.Controls.Add(this.fontExample, 0, 0);
        this.tableLayoutPanel2.Controls.Add(this.fontChangeButton, 1, 0);
        this.tableLayoutPanel2.Dock = DockStyle.Fill;
        this.tableLayoutPanel2.Location = new Point(3, 16);
        this.tableLayoutPanel2.Name = "tableLayoutPanel2";
        this.tableLayoutPanel2.RowCount = 1;
        this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        this.tableLayoutPanel2.Size = new Size(267, 27);
        this.tableLayoutPanel2.TabIndex = 0;
        this.fontExample.Dock = DockStyle.Fill;
        this.fontExample.Location = new Point(3, 0);
        this.fontExample.Name = "fontExample";
        this.fontExample.Size = new Size(201, 27);
        this.fontExample.TabIndex = 1;
        this.fontExample.Text = "currentFont";
        this.fontExample.TextAlign = ContentAlignment.MiddleLeft;
        this.fontChangeButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
        this.fontChangeButton.AutoSize = true;
        this.fontChangeButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.fontChangeButton.Location = new Point(211, 3);
        this.fontChangeButton.Name = "fontChangeButton";
        this.fontChangeButton.Size = new Size(53, 21);
        this.fontChangeButton.TabIndex = 0;
        this.fontChangeButton.Text = "change";
        this.fontChangeButton.UseVisualStyleBackColor = true;
        this.fontChangeButton.Click += new EventHandler(this.fontChangeButton_Click);
        this.fontChooser.AllowScriptChange = false;
        this.fontChooser.AllowVerticalFonts = false;
        this.fontChooser.FontMustExist = true;
        this.fontChooser.ShowColor = true;
        this.groupBox1.Controls.Add(this.borderSelection);
        this.groupBox1.Controls.Add(this.label2);
        this.groupBox1.Location = new Point(216, 115);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new Size(273, 46);
        this.groupBox1.TabIndex = 3;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = "Border";
        this.borderSelection.DropDownStyle = ComboBoxStyle.DropDownList;
        this.borderSelection.FormattingEnabled = true;
        this.borderSelection.Location = new Point(79, 13);
        this.borderSelection.Name = "borderSelection";
        this.borderSelection.Size = new Size(188, 21);
        this.borderSelection.TabIndex = 1;
        this.borderSelection.SelectedIndexChanged += new EventHandler(this.borderSelection_SelectedIndexChanged);
        this.label2.AutoSize = true;
        this.label2.Location = new Point(6, 16);
        this.label2.Name = "label2";
        this.label2.Size = new Size(67, 13);
        this.label2.TabIndex = 0;
        this.label2.Text = "Border Style:";
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.ClientSize = new Size(501, 472);
        base.ControlBox = false;
        base.Controls.Add(groupBox4);
        base.Controls.Add(groupBox3);
        base.Controls.Add(this.groupBox1);
        base.Controls.Add(this.fontGroup);
        base.Controls.Add(groupBox2);
        base.Controls.Add(groupBox);
        base.FormBorderStyle = FormBorderStyle.None;
        base.Name = "prefPage";
        base.StartPosition = FormStartPosition.CenterParent;
        this.Text = "prefPage";
        groupBox.ResumeLayout(false);
        groupBox.PerformLayout();
        groupBox2.ResumeLayout(false);
        groupBox2.PerformLayout();
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        ((ISupportInitialize)this.bgColor).EndInit();
        ((ISupportInitialize)this.textColor).EndInit();
        groupBox3.ResumeLayout(false);
        groupBox3.PerformLayout();
        groupBox4.ResumeLayout(false);
        groupBox4.PerformLayout();
        this.fontGroup.ResumeLayout(false);
        this.tableLayoutPanel2.ResumeLayout(false);
        this.tableLayoutPanel2.PerformLayout();
        this.groupBox1.ResumeLayout(false);
        this.groupBox1.PerformLayout();
        base.ResumeLayout(false);
        base.PerformLayout();
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            try
            {
                // The finally block still runs base disposal if releasing the container throws.
                this.apm();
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

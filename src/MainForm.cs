/*
 * Shows a chosen text file in a one-column grid, one row per line, and writes those rows back out
 * as Shift JIS. Files are read as Shift JIS unless a byte order mark names another encoding, and
 * the user can reread with another encoding from the combo box. The shared fields for path and
 * encoding carry state between opening, rereading and saving. The load handler must run before any
 * reading, because it creates the table the grid is bound to.
 */
namespace ﾃｷｽﾄﾌｧｲﾙ文字ｺｰﾄﾞ変換
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;
	using System.Data;

	public class MainForm : Form
	{
		private StreamReader sr;
		private StreamWriter sw;
		private DataSet DSet;
		private DataTable DTable;
		private string TextFile;
		private Encoding ec;
		private string ErrExt;
		private DataGridView dataGridView1;
		private GroupBox groupBox1;
		private Button 変換Btn;
		private Button 終了Btn;
		private ComboBox 文字ｺｰﾄﾞCB;
		private Label label2;
		private Button 参照Btn;
		private Label label3;
		private OpenFileDialog openFileDialog1;
		private SaveFileDialog saveFileDialog1;
		private IContainer components;

		/// <summary>
		/// If InitializeComponent throws, the form is disposed before the exception propagates.
		/// </summary>
		public MainForm()
		{
			bool flag = false;
			try
			{
				this.InitializeComponent();
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		private void DisposeComponents()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
			this.dataGridView1 = new DataGridView();
			this.groupBox1 = new GroupBox();
			this.変換Btn = new Button();
			this.終了Btn = new Button();
			this.文字ｺｰﾄﾞCB = new ComboBox();
			this.label2 = new Label();
			this.参照Btn = new Button();
			this.label3 = new Label();
			this.openFileDialog1 = new OpenFileDialog();
			this.saveFileDialog1 = new SaveFileDialog();
			((ISupportInitialize)this.dataGridView1).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// dataGridView1
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AllowUserToResizeRows = false;
			this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
			this.dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			this.dataGridView1.BackgroundColor = Color.White;
			this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.ColumnHeadersVisible = false;
			this.dataGridView1.Cursor = Cursors.Hand;
			this.dataGridView1.Dock = DockStyle.Top;
			this.dataGridView1.Location = new Point(0, 0);
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.RowTemplate.Height = 21;
			this.dataGridView1.Size = new Size(481, 269);
			this.dataGridView1.TabIndex = 5;
			this.dataGridView1.TabStop = false;
			// groupBox1
			this.groupBox1.BackColor = SystemColors.Control;
			this.groupBox1.Controls.Add(this.変換Btn);
			this.groupBox1.Controls.Add(this.終了Btn);
			this.groupBox1.Controls.Add(this.文字ｺｰﾄﾞCB);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.参照Btn);
			this.groupBox1.Dock = DockStyle.Bottom;
			this.groupBox1.Location = new Point(0, 297);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(481, 26);
			this.groupBox1.TabIndex = 11;
			this.groupBox1.TabStop = false;
			// 変換Btn
			this.変換Btn.BackColor = Color.LightGreen;
			this.変換Btn.Cursor = Cursors.Hand;
			this.変換Btn.Enabled = false;
			this.変換Btn.Location = new Point(291, 2);
			this.変換Btn.Margin = new Padding(4, 3, 4, 3);
			this.変換Btn.Name = "変換Btn";
			this.変換Btn.Size = new Size(127, 23);
			this.変換Btn.TabIndex = 1;
			this.変換Btn.Text = "ｼﾌﾄJISに変換して保存";
			this.変換Btn.UseVisualStyleBackColor = false;
			this.変換Btn.Click += new EventHandler(this.変換Btn_Click);
			// 終了Btn
			this.終了Btn.Cursor = Cursors.Hand;
			this.終了Btn.Location = new Point(429, 2);
			this.終了Btn.Margin = new Padding(4, 3, 4, 3);
			this.終了Btn.Name = "終了Btn";
			this.終了Btn.Size = new Size(51, 23);
			this.終了Btn.TabIndex = 2;
			this.終了Btn.Text = "終了";
			this.終了Btn.UseVisualStyleBackColor = true;
			this.終了Btn.Click += new EventHandler(this.終了Btn_Click);
			// 文字ｺｰﾄﾞCB
			this.文字ｺｰﾄﾞCB.AutoCompleteCustomSource.AddRange(new string[] {
				"シフト\u3000JIS",
				"JIS",
				"UTF-8",
				"UTF-16",
				"UTF-32",
				"EUC"});
			this.文字ｺｰﾄﾞCB.Cursor = Cursors.Hand;
			this.文字ｺｰﾄﾞCB.FormattingEnabled = true;
			this.文字ｺｰﾄﾞCB.Items.AddRange(new object[] {
				"シフトJIS",
				"JISコード",
				"UTF-8",
				"UTF-16(Unicode)",
				"UTF-32",
				"EUC"});
			this.文字ｺｰﾄﾞCB.Location = new Point(172, 2);
			this.文字ｺｰﾄﾞCB.Name = "文字ｺｰﾄﾞCB";
			this.文字ｺｰﾄﾞCB.Size = new Size(109, 20);
			this.文字ｺｰﾄﾞCB.TabIndex = 3;
			this.文字ｺｰﾄﾞCB.SelectedIndexChanged += new EventHandler(this.文字ｺｰﾄﾞCB_SelectedIndexChanged);
			// label2
			this.label2.AutoSize = true;
			this.label2.Location = new Point(116, 6);
			this.label2.Margin = new Padding(4, 0, 4, 0);
			this.label2.Name = "label2";
			this.label2.Size = new Size(52, 12);
			this.label2.TabIndex = 13;
			this.label2.Text = "文字ｺｰﾄﾞ";
			// 参照Btn
			this.参照Btn.BackColor = Color.SkyBlue;
			this.参照Btn.Cursor = Cursors.Hand;
			this.参照Btn.Location = new Point(6, 2);
			this.参照Btn.Margin = new Padding(4, 3, 4, 3);
			this.参照Btn.Name = "参照Btn";
			this.参照Btn.Size = new Size(102, 23);
			this.参照Btn.TabIndex = 0;
			this.参照Btn.Text = "ﾃｷｽﾄﾌｧｲﾙを開く";
			this.参照Btn.UseVisualStyleBackColor = false;
			this.参照Btn.Click += new EventHandler(this.参照Btn_Click);
			// label3
			this.label3.BackColor = Color.Gold;
			this.label3.Dock = DockStyle.Fill;
			this.label3.Location = new Point(0, 269);
			this.label3.Margin = new Padding(4, 0, 4, 0);
			this.label3.Name = "label3";
			this.label3.Size = new Size(481, 28);
			this.label3.TabIndex = 12;
			this.label3.Text = "サンプル商会  http://www.sample-shop.example/ ";
			this.label3.TextAlign = ContentAlignment.MiddleCenter;
			// saveFileDialog1
			this.saveFileDialog1.AddExtension = false;
			this.saveFileDialog1.CreatePrompt = true;
			this.saveFileDialog1.DereferenceLinks = false;
			this.saveFileDialog1.Title = "変換後のファイル名を指定してください";
			// MainForm
			this.AutoScaleDimensions = new SizeF(6f, 12f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(481, 323);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.dataGridView1);
			this.FormBorderStyle = FormBorderStyle.Fixed3D;
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "テキストファイルの文字コードをシフトJIS コードに変換  Ver 0.9.0";
			this.Load += new EventHandler(this.MainForm_Load);
			((ISupportInitialize)this.dataGridView1).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}

		private void MainForm_Load(object sender, EventArgs e)
		{
			this.DSet = new DataSet();
			this.DSet.Tables.Add();
			this.DTable = this.DSet.Tables[0];
			this.DTable.Columns.Add("F1");
			this.dataGridView1.DataSource = this.DTable;
			this.ec = Encoding.GetEncoding("shift-jis");
			// This fires SelectedIndexChanged while TextFile is still null, so the StreamReader
			// constructor throws, the catch returns, and nothing is shown.
			this.文字ｺｰﾄﾞCB.SelectedIndex = 0;
			// Each entry is a dot plus three letters. The picker pads the extension to four
			// characters, so ".EX" becomes ".EX " and does not match inside ".EXE".
			this.ErrExt = ".PD3.PD4.FN3.FN4.FLD.EXE.BAT.BMP.TMP.BNF";
		}

		private void 終了Btn_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void DspTextFile(bool detectEncodingFromByteOrderMarks)
		{
			try
			{
				this.sr = new StreamReader(this.TextFile, this.ec, detectEncodingFromByteOrderMarks);
			}
			catch (Exception)
			{
				return;
			}
			// Clearing only after a successful open keeps the previous contents when the open
			// fails.
			this.DTable.Clear();
			while (!this.sr.EndOfStream)
			{
				DataRow row = this.DTable.NewRow();
				row[0] = this.sr.ReadLine();
				this.DTable.Rows.Add(row);
			}
			this.dataGridView1.AutoResizeColumns();
			// CurrentEncoding reflects any byte order mark found during reading, so ec may differ
			// from the one passed in.
			this.ec = this.sr.CurrentEncoding;
			// Changing SelectedIndex here fires the combo handler, which rereads once with
			// detection off. Any other code page leaves the selection unchanged.
			switch (this.ec.CodePage)
			{
				case 932:
					this.文字ｺｰﾄﾞCB.SelectedIndex = 0;
					break;
				case 50220:
					this.文字ｺｰﾄﾞCB.SelectedIndex = 1;
					break;
				case 65001:
					this.文字ｺｰﾄﾞCB.SelectedIndex = 2;
					break;
				case 1200:
					this.文字ｺｰﾄﾞCB.SelectedIndex = 3;
					break;
				case 12000:
					this.文字ｺｰﾄﾞCB.SelectedIndex = 4;
					break;
				case 20932:
					this.文字ｺｰﾄﾞCB.SelectedIndex = 5;
					break;
			}
			this.Text = Path.GetFileName(this.TextFile) + "  ( " + this.ec.EncodingName + " )";
			this.sr.Close();
			// Saving is offered only when the text is not already code page 932.
			this.変換Btn.Enabled = this.ec.CodePage != 932;
			this.dataGridView1.Focus();
		}

		private void 参照Btn_Click(object sender, EventArgs e)
		{
			if (this.openFileDialog1.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			string fileName = Path.GetFileName(this.openFileDialog1.FileName);
			string extension = Path.GetExtension(this.openFileDialog1.FileName).ToUpper();
			if (this.ErrExt.IndexOf(extension.PadRight(4)) >= 0)
			{
				MessageBox.Show("このファイルは使用できません！！", fileName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				this.TextFile = this.openFileDialog1.FileName;
				this.saveFileDialog1.InitialDirectory = this.openFileDialog1.InitialDirectory;
				// Resetting keeps a file with no byte order mark from being read with the previous
				// file's encoding.
				this.ec = Encoding.GetEncoding("shift-jis");
				this.DspTextFile(true);
			}
		}

		private void 文字ｺｰﾄﾞCB_SelectedIndexChanged(object sender, EventArgs e)
		{
			switch (this.文字ｺｰﾄﾞCB.SelectedIndex)
			{
				case 0:
					this.ec = Encoding.GetEncoding(932);
					break;
				case 1:
					this.ec = Encoding.GetEncoding(50220);
					break;
				case 2:
					this.ec = Encoding.UTF8;
					break;
				case 3:
					this.ec = Encoding.Unicode;
					break;
				case 4:
					this.ec = Encoding.UTF32;
					break;
				case 5:
					this.ec = Encoding.GetEncoding(20932);
					break;
			}
			this.DspTextFile(false);
		}

		private void 変換Btn_Click(object sender, EventArgs e)
		{
			// An empty table or a cancelled dialog ends here.
			if (this.DTable.Rows.Count < 1 || this.saveFileDialog1.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			try
			{
				// Passing false overwrites an existing file. A failure to create it returns
				// silently.
				this.sw = new StreamWriter(this.saveFileDialog1.FileName, false, Encoding.GetEncoding("shift_jis"));
			}
			catch (Exception)
			{
				return;
			}
			for (int i = 0; i < this.DTable.Rows.Count; i++)
			{
				this.sw.WriteLine(this.DTable.Rows[i].ItemArray[0].ToString());
			}
			this.sw.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}

/*
 * Drives the real program end to end on the test thread. Run invokes the assembly's entry point,
 * which blocks in the message loop. Meanwhile, one timer runs the test's job against the first
 * open form, and another accepts or cancels every other form that appears. Private controls and
 * dialogs of MainForm are reached by reflection on their field names.
 */
namespace ﾃｷｽﾄﾌｧｲﾙ文字ｺｰﾄﾞ変換.Tests
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Text;
	using System.Windows.Forms;
	using Xunit;

	// Each test starts the program through its own Main, does its job on the shown MainForm,
	// and ends it with 終了Btn. A timer answers the modal dialogs (OK, or Cancel when cancel is set).
	public class MainFormTests : IDisposable
	{
		// 日本語 in EUC-JP, and what it is in Shift-JIS
		private static readonly byte[] Euc = { 0xC6, 0xFC, 0xCB, 0xDC, 0xB8, 0xEC };
		private static readonly byte[] Sjis = { 0x93, 0xFA, 0x96, 0x7B, 0x8C, 0xEA };
		/// <summary>
		/// xUnit makes a new instance per test, so each test gets a fresh folder, which Dispose
		/// removes with its contents.
		/// </summary>
		private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
		/// <summary>
		/// Titles of the dialogs the answer timer clicked, in order.
		/// </summary>
		private readonly List<string> dialogs = new List<string>();
		/// <summary>
		/// Read on every answer tick, so a job can switch it between two clicks.
		/// </summary>
		private bool cancel;

		public void Dispose()
		{
			Directory.Delete(this.dir, true);
		}

		/// <summary>
		/// The name must match a non-public instance field exactly, and the cast fails if the
		/// field's type differs from T.
		/// </summary>
		private static T Get<T>(MainForm form, string name)
		{
			return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		private static void Open(MainForm main, string file)
		{
			Get<OpenFileDialog>(main, "openFileDialog1").FileName = file;
			Get<Button>(main, "参照Btn").PerformClick();
		}

		private void Run(Action<MainForm> job)
		{
			Exception error = null;
			// Counts answer ticks: 100 ticks at 200 ms is about 20 seconds before the loop is
			// forced to exit and the assertion below fails.
			int ticks = 0;
			// Fires once, after Application.Run has shown MainForm, so OpenForms[0] exists.
			Timer start = new Timer { Interval = 100 };
			Timer answer = new Timer { Interval = 200 };
			start.Tick += (s, e) =>
			{
				start.Stop();
				MainForm main = (MainForm)Application.OpenForms[0];
				try
				{
					job(main);
				}
				catch (Exception x)
				{
					// Kept, not thrown, so 終了Btn is still clicked and the loop ends; it is
					// rethrown after Invoke returns.
					error = x;
				}
				Get<Button>(main, "終了Btn").PerformClick();
			};
			answer.Tick += (s, e) =>
			{
				if (++ticks > 100)
				{
					Application.ExitThread();
				}
				foreach (Form form in Application.OpenForms)
				{
					// Timers keep ticking inside a modal dialog's nested loop, which is how a
					// dialog opened by the job gets answered. A form with no such button is
					// skipped.
					IButtonControl button = this.cancel ? form.CancelButton : form.AcceptButton;
					if (!(form is MainForm) && button != null)
					{
						this.dialogs.Add(form.Text);
						// Deferred so that the form closes only after this loop over OpenForms has
						// finished.
						form.BeginInvoke((MethodInvoker)button.PerformClick);
					}
				}
			};
			start.Start();
			answer.Start();
			typeof(MainForm).Assembly.EntryPoint.Invoke(null, null);
			answer.Dispose();
			start.Dispose();
			if (error != null)
			{
				throw error;
			}
			Assert.True(ticks <= 100, "the program did not end");
			// Fails if any form, such as an unanswered dialog, outlived the loop.
			Assert.Empty(Application.OpenForms);
		}

		[Fact]
		public void StartShowsEmptyFormAndExitEndsIt()
		{
			this.Run(main =>
			{
				Assert.Equal("テキストファイルの文字コードをシフトJIS コードに変換  Ver 0.9.0", main.Text);
				Assert.NotNull(main.Icon);
				Assert.Equal(0, Get<DataGridView>(main, "dataGridView1").Rows.Count);
				Assert.Equal("シフトJIS", Get<ComboBox>(main, "文字ｺｰﾄﾞCB").Text);
				Assert.False(Get<Button>(main, "変換Btn").Enabled);
			});
		}

		[Fact]
		public void OpenShowsLinesAndCodeFoundAndRefusesErrExt()
		{
			string file = Path.Combine(this.dir, "a.txt");
			File.WriteAllText(file, "一行目\r\n二行目は少し長い行です。ABCDEFGHIJKLMNOPQRSTUVWXYZ\r\n", new UTF8Encoding(true));
			string refused = Path.Combine(this.dir, "a.EXE");
			File.WriteAllText(refused, "x");
			this.Run(main =>
			{
				DataGridView grid = Get<DataGridView>(main, "dataGridView1");
				Open(main, refused);
				Assert.Contains("a.EXE", this.dialogs);
				Assert.Equal(0, grid.Rows.Count);
				Open(main, file);
				Assert.Equal(new[] { "一行目", "二行目は少し長い行です。ABCDEFGHIJKLMNOPQRSTUVWXYZ" }, new[] { grid.Rows[0].Cells[0].Value, grid.Rows[1].Cells[0].Value });
				// The first column must be at least as wide as the longest line's rendered text.
				Assert.True(grid.Columns[0].Width >= TextRenderer.MeasureText((string)grid.Rows[1].Cells[0].Value, grid.Font).Width);
				Assert.Equal("UTF-8", Get<ComboBox>(main, "文字ｺｰﾄﾞCB").Text);
				Assert.Equal("a.txt  ( " + Encoding.UTF8.EncodingName + " )", main.Text);
				Assert.True(Get<Button>(main, "変換Btn").Enabled);
			});
		}

		[Fact]
		public void PickingEucRereadsFileAndWithNoFileDoesNothing()
		{
			string file = Path.Combine(this.dir, "euc.txt");
			File.WriteAllBytes(file, Euc);
			this.Run(main =>
			{
				ComboBox codes = Get<ComboBox>(main, "文字ｺｰﾄﾞCB");
				DataGridView grid = Get<DataGridView>(main, "dataGridView1");
				// With no file open, changing the selection must leave the grid empty and the
				// title unchanged.
				codes.SelectedIndex = 3;
				Assert.Equal(0, grid.Rows.Count);
				Assert.StartsWith("テキストファイル", main.Text);
				Open(main, file);
				Assert.NotEqual("日本語", grid.Rows[0].Cells[0].Value);
				Assert.False(Get<Button>(main, "変換Btn").Enabled);
				codes.SelectedIndex = 5;
				Assert.Equal("日本語", grid.Rows[0].Cells[0].Value);
				Assert.Equal("euc.txt  ( " + Encoding.GetEncoding(20932).EncodingName + " )", main.Text);
				Assert.True(Get<Button>(main, "変換Btn").Enabled);
			});
		}

		[Fact]
		public void ConvertSavesShiftJisUnlessCancelled()
		{
			string file = Path.Combine(this.dir, "euc.txt");
			File.WriteAllBytes(file, Euc);
			string saved = Path.Combine(this.dir, "sjis.txt");
			this.Run(main =>
			{
				Open(main, file);
				Get<ComboBox>(main, "文字ｺｰﾄﾞCB").SelectedIndex = 5;
				Get<SaveFileDialog>(main, "saveFileDialog1").FileName = saved;
				// The save dialog is cancelled, so nothing may be written yet.
				this.cancel = true;
				Get<Button>(main, "変換Btn").PerformClick();
				Assert.False(File.Exists(saved));
				this.cancel = false;
				Get<Button>(main, "変換Btn").PerformClick();
			});
			// Six bytes of text followed by the newline bytes, for example CR LF, giving eight
			// bytes.
			Assert.Equal(Sjis.Concat(Encoding.ASCII.GetBytes(Environment.NewLine)), File.ReadAllBytes(saved));
		}
	}
}

/*
 * Registers code-page encodings such as Shift-JIS, then runs MainForm until it closes.
 */
namespace ﾃｷｽﾄﾌｧｲﾙ文字ｺｰﾄﾞ変換
{
	using System;
	using System.Text;
	using System.Windows.Forms;

	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			Application.Run(new MainForm());
		}
	}
}

using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using fenberia;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helpers: a fresh layout folder, the licence answer set by the test's own call, and
/// the programs' private handlers.
/// </summary>
public static class fx
{
	// the programs' folder, bin/ beside tests/
	public static string bin = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source()), "../bin"));
	static string source([System.Runtime.CompilerServices.CallerFilePath] string a_path = "") { return a_path; }

	// a fresh folder that stands for the program folder, with an empty layout/ in it
	public static string begin()
	{
		// answers that an earlier test left waiting are dropped
		foreach (EventHandler h in waiting) Application.Idle -= h;
		waiting.Clear();
		MIRASUBPROLib.SubLibProClass.set_answer_for_test(1);
		string dir = Path.Combine(Path.GetTempPath(), "qtest_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir + "/layout");
		set(typeof(Utils), "m_exepath", dir);
		set(typeof(Utils), "m_datapath", dir + "/layout");
		Environment.CurrentDirectory = dir;
		Utils.Initialize();
		return dir;
	}

	public static string image(string fn, int w, int h, Color? a_fill = null)
	{
		using (Bitmap bm = new Bitmap(w, h))
		{
			using (Graphics g = Graphics.FromImage(bm)) { g.Clear(a_fill ?? Color.White); g.DrawRectangle(Pens.Black, 10, 10, w - 20, h - 20); }
			bm.Save(fn, System.Drawing.Imaging.ImageFormat.Png);
		}
		return fn;
	}

	public static object call(object o, string name, params object[] args)
	{
		Type t = o as Type ?? o.GetType();
		MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
		try { return m.Invoke(o is Type ? null : o, args); }
		catch (TargetInvocationException e) { throw e.InnerException; }
	}

	public static object get(object o, string name)
	{
		Type t = o as Type ?? o.GetType();
		return t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o is Type ? null : o);
	}

	public static void set(object o, string name, object value)
	{
		Type t = o as Type ?? o.GetType();
		t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o is Type ? null : o, value);
	}

	// answers the next dialog of type T that opens: a_answer fills it, then it closes with OK
	public static void answer<T>(Action<T> a_answer) where T : Form
	{
		when_open(f => f is T, f => { a_answer((T)f); f.DialogResult = DialogResult.OK; });
	}

	static System.Collections.Generic.List<EventHandler> waiting = new System.Collections.Generic.List<EventHandler>();

	// runs a_answer once on the next visible form that a_match picks
	public static void when_open(Func<Form, bool> a_match, Action<Form> a_answer)
	{
		EventHandler h = null;
		h = delegate {
			foreach (Form f in Application.OpenForms)
				if (a_match(f) && f.Visible)
				{
					Application.Idle -= h;
					a_answer(f);
					return;
				}
		};
		waiting.Add(h);
		Application.Idle += h;
	}

	public static MouseEventArgs mouse(int x, int y)
	{
		return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
	}
}

public static class dialogs
{
	// answers the next message box: OK, or Cancel where a_ok is false
	public static void message_box(bool a_ok = true)
	{
		fx.when_open(f => f.GetType().Name == "MessageBoxForm", f => f.DialogResult = a_ok ? DialogResult.OK : DialogResult.Cancel);
	}

	// confirms the next dialog of the common kind (page setup, print) with its OK button, after
	// ticking the choice whose text holds a_choice, if any
	public static void ok(string a_choice = null)
	{
		fx.when_open(f => f.GetType().Name == "DialogForm", f => {
			foreach (Control c in all(f))
				if (a_choice != null && c is RadioButton && c.Text.Contains(a_choice)) ((RadioButton)c).Checked = true;
			foreach (Control c in all(f))
				if (c is Button && c.Text == "OK") { ((Button)c).PerformClick(); return; }
		});
	}

	// answers the next file dialog with a_path, as if typed into its name box and confirmed
	public static void file(string a_path)
	{
		fx.when_open(f => f.GetType().Name == "DialogForm", f => {
			foreach (Control c in all(f))
				if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown) c.Text = a_path;
			foreach (Control c in all(f))
				if (c is Button && (c.Text.Contains("Save") || c.Text.Contains("Open"))) { ((Button)c).PerformClick(); return; }
		});
	}

	static System.Collections.Generic.List<Control> all(Control p)
	{
		var l = new System.Collections.Generic.List<Control>();
		foreach (Control c in p.Controls) { l.Add(c); l.AddRange(all(c)); }
		return l;
	}
}

public static class files
{
	// a script that stands for the desktop's browser: xdg-open hands it each document it opens
	public static string browser(string dir)
	{
		string sh = dir + "/browser.sh";
		File.WriteAllText(sh, "#!/bin/sh\necho \"$1\" >> \"" + dir + "/opened.log\"\n");
		System.Diagnostics.Process.Start("chmod", "+x \"" + sh + "\"").WaitForExit();
		Environment.SetEnvironmentVariable("BROWSER", sh);
		return dir + "/opened.log";
	}

	// waits until a_cond holds, pumping window messages, up to a_seconds
	public static bool wait(Func<bool> a_cond, int a_seconds = 15)
	{
		DateTime end = DateTime.Now.AddSeconds(a_seconds);
		while (!a_cond() && DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
		return a_cond();
	}

	// a window on the screen shows a picture filled with a_fill and, over it, a field box at
	// a_field (picture pixels): the field's place holds none of the fill, left of it is fill
	public static bool screen_shows(Color a_fill, Rectangle a_field)
	{
		Size s = Screen.PrimaryScreen.Bounds.Size;
		int[] px = new int[s.Width * s.Height];
		using (Bitmap bm = new Bitmap(s.Width, s.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
		{
			using (Graphics g = Graphics.FromImage(bm)) g.CopyFromScreen(0, 0, 0, 0, s);
			System.Drawing.Imaging.BitmapData d = bm.LockBits(new Rectangle(Point.Empty, s), System.Drawing.Imaging.ImageLockMode.ReadOnly, bm.PixelFormat);
			System.Runtime.InteropServices.Marshal.Copy(d.Scan0, px, 0, px.Length);
			bm.UnlockBits(d);
		}
		Func<int, int, bool> fill = (x, y) => {
			Color c = Color.FromArgb(px[y * s.Width + x]);
			return Math.Abs(c.R - a_fill.R) + Math.Abs(c.G - a_fill.G) + Math.Abs(c.B - a_fill.B) < 24;
		};
		// the picture's top left is the first pixel of its fill
		int at = -1;
		for (int i = 0; i < px.Length && at < 0; i++) if (fill(i % s.Width, i / s.Width)) at = i;
		if (at < 0) return false;
		int x0 = at % s.Width, y0 = at / s.Width;
		for (int y = a_field.Top; y < a_field.Bottom; y++)
			for (int x = a_field.Left; x < a_field.Right; x++)
				if (fill(x0 + x, y0 + y)) return false;
		return fill(x0 + a_field.Left - 5, y0 + a_field.Top + a_field.Height / 2);
	}

	// the control's text shows over the picture on the screen, once the window is painted
	public static bool shows_text(Control a_control)
	{
		wait(() => false, 2);
		using (Bitmap bm = new Bitmap(a_control.Width, a_control.Height))
		{
			using (Graphics g = Graphics.FromImage(bm)) g.CopyFromScreen(a_control.PointToScreen(Point.Empty), Point.Empty, a_control.Size);
			return !pages.ink(bm, new Rectangle(Point.Empty, a_control.Size)).IsEmpty;
		}
	}

	// the mono processes running a_exe with a_arg on their command line
	public static System.Collections.Generic.List<int> processes(string a_exe, string a_arg)
	{
		var l = new System.Collections.Generic.List<int>();
		foreach (string p in Directory.GetDirectories("/proc"))
		{
			int pid;
			if (!int.TryParse(Path.GetFileName(p), out pid)) continue;
			try
			{
				string cmd = File.ReadAllText(p + "/cmdline").Replace('\0', ' ');
				if (cmd.Contains(a_exe) && cmd.Contains(a_arg)) l.Add(pid);
			}
			catch (Exception) {}
		}
		return l;
	}

	public static void kill(System.Collections.Generic.List<int> pids)
	{
		foreach (int pid in pids) try { System.Diagnostics.Process.GetProcessById(pid).Kill(); } catch (Exception) {}
	}
}

public static class pages
{
	// the pages that a_print sends through the document's own handler, as images
	public static Bitmap[] render(System.Drawing.Printing.PrintDocument a_doc, Action a_print)
	{
		System.Drawing.Printing.PreviewPrintController pc = new System.Drawing.Printing.PreviewPrintController();
		a_doc.PrintController = pc;
		a_print();
		return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(pc.GetPreviewPageInfo(), p => (Bitmap)p.Image));
	}

	// copies of the pages that a preview control shows
	public static Bitmap[] shown(PrintPreviewControl a_preview)
	{
		a_preview.Refresh();
		var l = (System.Drawing.Printing.PreviewPageInfo[])fx.get(a_preview, "page_infos");
		return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(l, p => new Bitmap(p.Image)));
	}

	// where a_rect of the layout stands on a printed page: the margins, and its place at a_scale percent
	public static Rectangle on_page(Rectangle a_rect, System.Drawing.Printing.Margins a_margins, int a_scale)
	{
		return new Rectangle(a_margins.Left + a_rect.X * a_scale / 100, a_margins.Top + a_rect.Y * a_scale / 100, a_rect.Width * a_scale / 100, a_rect.Height * a_scale / 100);
	}

	// the box around the dark pixels inside a_area, empty where there are none
	public static Rectangle ink(Bitmap a_bm, Rectangle a_area)
	{
		int x0 = int.MaxValue, y0 = int.MaxValue, x1 = -1, y1 = -1;
		for (int y = Math.Max(0, a_area.Top); y < Math.Min(a_bm.Height, a_area.Bottom); y++)
			for (int x = Math.Max(0, a_area.Left); x < Math.Min(a_bm.Width, a_area.Right); x++)
			{
				Color c = a_bm.GetPixel(x, y);
				if (c.R + c.G + c.B < 384) { x0 = Math.Min(x0, x); y0 = Math.Min(y0, y); x1 = Math.Max(x1, x); y1 = Math.Max(y1, y); }
			}
		return x1 < 0 ? Rectangle.Empty : Rectangle.FromLTRB(x0, y0, x1 + 1, y1 + 1);
	}

	// a_text in a_font at a_size stands inside a_box of the page, as high as it is drawn alone
	// at the page's resolution
	public static void text_in_box(Bitmap a_page, Rectangle a_box, string a_text, Font a_font, float a_size)
	{
		Rectangle got = ink(a_page, a_box);
		Xunit.Assert.False(got.IsEmpty, "no text \"" + a_text + "\" in " + a_box);
		using (Font f = new Font(a_font.Name, a_size, a_font.Style))
		using (Bitmap bm = new Bitmap(800, 200))
		{
			if (a_page.HorizontalResolution > 0) bm.SetResolution(a_page.HorizontalResolution, a_page.VerticalResolution);
			using (Graphics g = Graphics.FromImage(bm))
			{
				g.Clear(Color.White);
				g.DrawString(a_text, f, Brushes.Black, 0, 0);
			}
			int h = ink(bm, new Rectangle(0, 0, 800, 200)).Height;
			Xunit.Assert.InRange(got.Height, h - 1, h + 1);
		}
	}

	// the pages of the PDF that the printer wrote with a_mark in its text, as images of 100
	// pixels an inch: a pixel is a hundredth of an inch, as on the layout's page
	public static Bitmap[] printed(string a_mark)
	{
		string d = Environment.GetEnvironmentVariable("HOME") + "/PDF", found = null;
		DateTime since = DateTime.Now.AddMinutes(-1);
		files.wait(() => {
			if (Directory.Exists(d))
				// the printer's font joins "ff" into one letter: as ASCII pdftotext writes it as two
				foreach (string pdf in Directory.GetFiles(d, "*.pdf"))
					if (File.GetLastWriteTime(pdf) > since && run("pdftotext", "-enc ASCII7 \"" + pdf + "\" -").Contains(a_mark)) found = pdf;
			return found != null;
		}, 30);
		Xunit.Assert.True(found != null, "no PDF from the printer with " + a_mark);
		return of_pdf(found, 100);
	}

	// the pages of a_pdf as images of a_dpi pixels an inch
	public static Bitmap[] of_pdf(string a_pdf, int a_dpi)
	{
		string dir = Path.Combine(Path.GetTempPath(), "pages_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		run("pdftoppm", "-r " + a_dpi + " -png \"" + a_pdf + "\" \"" + dir + "/p\"");
		string[] png = Directory.GetFiles(dir, "*.png");
		Array.Sort(png);
		return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(png, f => new Bitmap(f)));
	}

	static string run(string a_exe, string a_args)
	{
		System.Diagnostics.ProcessStartInfo si = new System.Diagnostics.ProcessStartInfo(a_exe, a_args);
		si.UseShellExecute = false;
		si.RedirectStandardOutput = true;
		using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(si))
		{
			string s = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return s;
		}
	}
}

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

	public static string image(string fn, int w, int h)
	{
		using (Bitmap bm = new Bitmap(w, h))
		{
			using (Graphics g = Graphics.FromImage(bm)) { g.Clear(Color.White); g.DrawRectangle(Pens.Black, 10, 10, w - 20, h - 20); }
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

	// confirms the next dialog of the common kind (page setup, print) as it stands
	public static void ok()
	{
		fx.when_open(f => f.GetType().Name == "DialogForm", f => f.DialogResult = DialogResult.OK);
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

	// the PDFs that the cups-pdf printer has written
	public static int printed()
	{
		string d = Environment.GetEnvironmentVariable("HOME") + "/PDF";
		return Directory.Exists(d) ? Directory.GetFiles(d, "*.pdf").Length : 0;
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

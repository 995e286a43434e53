using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using BendLibrary.Config;
using BendLibrary.Data;
using Xunit;

// the tests share ProgramConfiguration, the current folder and the windows: one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BendManager.Tests
{
	/// <summary>
	/// The test data (data/basis.dat: ROHR1 25 with CH-A {S1, S2} and CH-B {S3}, ROHR2 40 with CH-C {S4}),
	/// temporary folders and a fortran/ folder with the built krise2.exe.
	/// </summary>
	public static class TestFiles
	{
		/// <summary>
		/// Relative to the test binary, so data/ has to be copied next to it.
		/// </summary>
		public static string data(string name)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
		}

		public static string basisText()
		{
			return File.ReadAllText(data("basis.dat"));
		}

		public static DataBase fixture()
		{
			return load(basisText());
		}

		public static DataBase load(string text)
		{
			DataBase db = new DataBase();
			StreamReader sr = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text)));
			db.loadDataBase(sr);
			return db;
		}

		/// <summary>
		/// Flush is needed before ToArray, or the writer's buffered text is missing. The default
		/// StreamWriter writes UTF-8 without a BOM, so the string starts with the data.
		/// </summary>
		public static string save(DataBase db)
		{
			MemoryStream stream = new MemoryStream();
			StreamWriter sw = new StreamWriter(stream);
			db.saveDataBase(sw);
			sw.Flush();
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		/// <summary>
		/// A new, uniquely named folder on every call. Nothing here deletes it.
		/// </summary>
		public static string tempFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "bendmanager-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// a .bm1 file of the test data with the given preferred curve type
		/// </summary>
		public static string bm1(string basis, int curveType)
		{
			string path = Path.Combine(tempFolder(), "test.bm1");
			File.WriteAllText(path, "1.0\n***** BendManager File - Version 1.0 *****\n" + curveType + "\n" + basis);
			return path;
		}

		/// <summary>
		/// a temporary copy of the built fortran/ folder (krise2.exe and its libraries); the program is pointed at it
		/// </summary>
		public static string fortranFolder()
		{
			// Walks up from the test binary to the folder holding BendManager.sln.
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			while(!File.Exists(Path.Combine(folder, "BendManager.sln")))
				folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
			// Picks the build configuration from the test binary's own path.
			string configuration = AppDomain.CurrentDomain.BaseDirectory.Contains("Release") ? "Release" : "Debug";
			string build = Path.Combine(folder, "002_App", "bin", configuration, "net48", "fortran");
			string dir = tempFolder();
			foreach(string file in Directory.GetFiles(build))
				File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
			// The trailing separator is needed because the program path and file name are joined
			// by plain concatenation.
			ProgramConfiguration.EXTERNAL_PROG_1_PATH = dir + Path.DirectorySeparatorChar;
			return dir;
		}

		/// <summary>
		/// Looks only at instance fields. An unknown name makes GetField return null, and GetValue
		/// then throws.
		/// </summary>
		public static object field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}
	}

	/// <summary>
	/// Answers the modal dialogs that the code under test opens, in order (without an answer left: closes them),
	/// and keeps the texts each dialog showed.
	/// </summary>
	public class ModalAnswers : IDisposable
	{
		/// <summary>
		/// A Windows Forms timer ticks on the UI thread, and it keeps ticking inside a modal
		/// dialog's message loop, which blocks the test's call.
		/// </summary>
		private Timer timer = new Timer();
		private Queue<Action<Form>> answers;
		private List<Form> handled = new List<Form>();
		public List<string> shown = new List<string>();

		public ModalAnswers(params Action<Form>[] answers)
		{
			this.answers = new Queue<Action<Form>>(answers);
			timer.Interval = 50;
			timer.Tick += new EventHandler(tick);
			timer.Start();
		}

		private void tick(object sender, EventArgs e)
		{
			// The list is copied first because answering or closing a dialog changes
			// Application.OpenForms.
			foreach(Form form in new List<Form>(openForms()))
			{
				if(form.Modal && form.Visible && !handled.Contains(form))
				{
					handled.Add(form);
					form.Closed += new EventHandler(forget);		// a dialog may be shown again
					// The text is taken before the answer runs, so it is what the dialog first
					// showed.
					shown.Add(describe(form));
					if(answers.Count > 0)
						answers.Dequeue()(form);
					else
						form.Close();
					// One dialog per tick. A dialog opened by an answer is taken on a later tick.
					return;
				}
			}
		}

		private void forget(object sender, EventArgs e)
		{
			handled.Remove((Form)sender);
			((Form)sender).Closed -= new EventHandler(forget);
		}

		private static IEnumerable<Form> openForms()
		{
			foreach(Form form in Application.OpenForms)
				yield return form;
		}

		/// <summary>
		/// the title and every text of a dialog (a MessageBox of Mono keeps its text in a field)
		/// </summary>
		public static string describe(Control control)
		{
			StringBuilder text = new StringBuilder(control.Text + "\n");
			FieldInfo messageField = control.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
			if(messageField != null)
				text.Append(messageField.GetValue(control) + "\n");
			foreach(Control child in control.Controls)
				text.Append(describe(child));
			return text.ToString();
		}

		public static Action<Form> click(string buttonText)
		{
			return delegate(Form form) { button(form, buttonText).PerformClick(); };
		}

		/// <summary>
		/// Searches depth-first by text or control name and returns null when nothing matches.
		/// </summary>
		public static Button button(Control parent, string textOrName)
		{
			foreach(Control child in parent.Controls)
			{
				if(child is Button && (child.Text == textOrName || child.Name == textOrName))
					return (Button)child;
				Button inner = button(child, textOrName);
				if(inner != null)
					return inner;
			}
			return null;
		}

		/// <summary>
		/// lets the answers act until the code under test has closed count dialogs
		/// </summary>
		public void waitFor(int count)
		{
			// Gives up after 20 seconds without failing, so the caller has to check shown.Count.
			DateTime end = DateTime.Now.AddSeconds(20);
			while(shown.Count < count && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}

		public void Dispose()
		{
			// Dialogs opened after this are no longer answered.
			timer.Stop();
			timer.Dispose();
		}
	}
}

/*
 * Covers CalibrationProject saving and reloading, plus both undistortion paths of the main window:
 * a whole folder written on a worker thread, and one selected image whose undistorted corners are
 * measured. AddResult puts one calibration result straight into a project, so undistortion can run
 * without calibrating first. The window tests drive modal dialogs through handlers registered
 * before the menu call that opens them, and they always discard the form in finally.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace CalibrationToolbox.Tests
{
	public class ProjectTests
	{
		/// <summary>
		/// Every argument is a one-element array (one result), except the four distortion
		/// coefficients, whose first is k1, and the eight-value array; the other values are only
		/// carried through to the saved file.
		/// </summary>
		static void AddResult(CalibrationProject proj, double k1)
		{
			proj.AddCalibResult(new double[] { TestData.F }, new double[] { TestData.F }, new double[] { TestData.Cx },
				new double[] { TestData.Cy }, new double[] { 0.1 }, new double[] { 0.2 }, new double[] { k1, 0, 0, 0 },
				new double[] { 1, 2, 3, 4, 5, 6, 7, 8 }, new string[] { "now" }, new int[] { 1 }, new int[] { 6 });
		}

		[Fact]
		public void SavedProjectReadsBackBoardsImagesAndResults()
		{
			CalibrationProject proj = new CalibrationProject(new CultureInfo("en-US"));
			// Two boards are stored, so the reload checks parallel arrays of width, height and
			// size rather than single values; the trailing 2 comes back as method[0].
			proj.SetProjectData(new int[] { 9, 5 }, new int[] { 6, 4 }, new double[] { 30, 20.5 }, 2);
			proj.SetImages(CalibrationForm.SourceType.SOURCE_IMAGES, new string[] { "a.png", "b.png" });
			AddResult(proj, -0.05);
			string file = TestData.File("project.xml");
			proj.Save(file);

			// The reader uses the same culture as the writer, so the two sides agree on number
			// formatting, including the 20.5.
			CalibrationProject read = new CalibrationProject(new CultureInfo("en-US"));
			Assert.True(read.Load(file));
			int[] w, h, method;
			double[] size;
			read.GetProjectData(out w, out h, out size, out method);
			Assert.Equal(new int[] { 9, 5 }, w);
			Assert.Equal(new int[] { 6, 4 }, h);
			Assert.Equal(new double[] { 30, 20.5 }, size);
			Assert.Equal(2, method[0]);
			CalibrationForm.SourceType source;
			ArrayList images;
			read.GetImages(out source, out images);
			Assert.Equal(CalibrationForm.SourceType.SOURCE_IMAGES, source);
			Assert.Equal(new object[] { "a.png", "b.png" }, images.ToArray());
			Assert.Equal(1, read.GetResultsCount());
			double[] fx = new double[1], fy = new double[1], cx = new double[1], cy = new double[1], dist = new double[4];
			// The caller allocates the output arrays; dist has four slots, matching the four
			// coefficients AddResult stores.
			Assert.True(read.GetUndistortInfo(0, fx, fy, cx, cy, dist));
			Assert.Equal(TestData.Cy, cy[0]);
			Assert.Equal(-0.05, dist[0]);
			read.ClearCalibResults();
			Assert.Equal(0, read.GetResultsCount());
		}

		[Fact]
		public void UndistortDirectoryWritesEveryImageWithTheSuffix()
		{
			TestData.ClearImages();
			// The detection module is given one 9x6 board before any images exist, and the call
			// must report 1 for the form to work with that board.
			Assert.Equal(1, CalibrationForm.cbSetBoardSize(1, new int[] { 9 }, new int[] { 6 }));
			string src = TestData.File("src");
			Directory.CreateDirectory(src);
			string view = TestData.SaveView(Path.Combine("src", "dir0.png"), TestData.Poses[0]);
			TestData.SaveView(Path.Combine("src", "dir1.png"), TestData.Poses[1]);
			CalibrationProject other = new CalibrationProject(new CultureInfo("en-US"));
			other.SetProjectData(new int[] { 9 }, new int[] { 6 }, new double[] { 30 }, 0);
			// The second project's result has k1 = 0, so it differs from the one added to the form
			// and can be told apart from it.
			AddResult(other, 0);
			string otherFile = TestData.File("other.xml");
			other.Save(otherFile);
			TestForm form = new TestForm();
			form.Show();
			// The worker thread leaves the window to its own thread.
			Control.CheckForIllegalCrossThreadCalls = true;
			bool sameFolderRefused = false;
			string project = null;
			try
			{
				Assert.True(form.Add(view));
				AddResult(form.Get<CalibrationProject>("CalibProj"), TestData.K1);
				Dialogs.Answer<UndistortForm>(d =>
				{
					// The source folder in other letters is the same folder.
					TextBox dest = Dialogs.Control<TextBox>(d, "DestDirTextBox");
					string destDir = dest.Text;
					// Upper-casing the source path gives a destination that differs only in letter
					// case; the queued OK answers the message shown on refusal, and the dialog
					// must not close with OK.
					dest.Text = Dialogs.Control<TextBox>(d, "SourceDirTextBox").Text.ToUpper();
					Dialogs.AnswerMessage(DialogResult.OK);
					Dialogs.Control<Button>(d, "buttonOK").PerformClick();
					sameFolderRefused = d.DialogResult != DialogResult.OK;
					dest.Text = destDir;
					// With a second project loaded, the first one picked is the one used.
					Assert.True(d.LoadProject(otherFile));
					// Index 0 is the project already loaded in the form, not otherFile, and the
					// project path captured below must show that.
					Dialogs.Control<ComboBox>(d, "ProjectsComboBox").SelectedIndex = 0;
					Dialogs.Control<Button>(d, "buttonOK").PerformClick();
					int id;
					string dir, output, suffix;
					d.GetUndistortInfo(out project, out id, out dir, out output, out suffix);
				});
				form.Call("UndistortMenuItem_Click", null, EventArgs.Empty);
				DateTime end = DateTime.Now.AddSeconds(30);
				// Pumping messages while waiting lets the worker's calls back to the window run;
				// the 30 second limit keeps a stalled worker from hanging the run, and the assert
				// after the loop then fails it.
				while (form.Get<bool>("m_bActiveProcess") && DateTime.Now < end)
					Application.DoEvents();
				Assert.False(form.Get<bool>("m_bActiveProcess"));
			}
			finally
			{
				Control.CheckForIllegalCrossThreadCalls = false;
				form.Discard();
			}
			Assert.True(sameFolderRefused);
			Assert.NotNull(project);
			Assert.NotEqual(otherFile, project);
			// Both images in the source folder must be written to an undistorted subfolder with
			// the _und suffix, although only dir0 was added to the form.
			Assert.True(File.Exists(Path.Combine(src, "undistorted", "dir0_und.png")));
			Assert.True(File.Exists(Path.Combine(src, "undistorted", "dir1_und.png")));
		}

		// From corner k (or the board's opposite end, which detection may start at) to p.
		static double Distance(double[] x, double[] y, int k, System.Drawing.PointF p)
		{
			// This is the Manhattan distance to corner k or to corner 39 - k, whichever is nearer;
			// with 40 corners the two indices are mirror positions, so k = 0 is compared with x[0]
			// and x[39].
			return Math.Min(Math.Abs(x[k] - p.X) + Math.Abs(y[k] - p.Y), Math.Abs(x[39 - k] - p.X) + Math.Abs(y[39 - k] - p.Y));
		}

		[Fact]
		public void UndistortSelectedImageStraightensTheView()
		{
			TestData.ClearImages();
			Assert.Equal(1, CalibrationForm.cbSetBoardSize(1, new int[] { 9 }, new int[] { 6 }));
			// The view is rendered with k1 = -0.4, and the result added below carries the same k1,
			// so undistortion should cancel the rendered distortion.
			string view = TestData.SaveView("undistort.png", TestData.Poses[3], -0.4);
			string und = TestData.File("undistort_und.png");
			File.Delete(und);
			TestForm form = new TestForm();
			form.Show();
			try
			{
				Assert.True(form.Add(view));
				AddResult(form.Get<CalibrationProject>("CalibProj"), -0.4);
				Dialogs.Answer<UndistortFileForm>(d =>
				{
					// An emptied output box still opens the file dialog.
					TextBox output = Dialogs.Control<TextBox>(d, "OutFileTextBox");
					string name = output.Text;
					output.Text = "";
					// The file dialog is recognised by its type name and cancelled, so the test
					// can restore the name and confirm.
					Dialogs.Answer<Form>(f => f.DialogResult = DialogResult.Cancel, f => f.GetType().Name == "DialogForm");
					Dialogs.Control<Button>(d, "ChangeFileBut").PerformClick();
					output.Text = name;
					Dialogs.Control<Button>(d, "buttonOK").PerformClick();
				});
				form.Call("UndistortSelImItem_Click", null, EventArgs.Empty);
				Assert.True(File.Exists(und));
			}
			finally
			{
				form.Discard();
			}

			// The corners of the undistorted view are where a camera without distortion sees them.
			TestData.ClearImages();
			Assert.Equal(1, CalibrationForm.cbAddImage(und));
			int[] mask = new int[1], counts = new int[1], w = new int[1], h = new int[1];
			Assert.Equal(1, CalibrationForm.cbObjectDetect(0, 2, 0, mask));
			double[] x = new double[40], y = new double[40];
			// The 40 corners are read in rows of 8, matching k % 8 and k / 8 below.
			Assert.Equal(1, CalibrationForm.cbGetDetectionInfo(1, 0, new int[] { 0 }, counts, w, h, x, y, null));
			double toStraight = 0, toDistorted = 0;
			// Indices 0, 7, 32 and 39 are the grid's outer corners at columns 0 or 7 and rows 0 or
			// 4; with 30-unit spacing, k = 39 is projected from (210,120).
			foreach (int k in new int[] { 0, 7, 32, 39 })
			{
				toStraight += Distance(x, y, k, TestData.Project((k % 8) * 30, (k / 8) * 30, TestData.Poses[3], 0));
				toDistorted += Distance(x, y, k, TestData.Project((k % 8) * 30, (k / 8) * 30, TestData.Poses[3], -0.4));
			}
			// The undistorted corners must lie less than half as far from the distortion-free
			// projection as from the distorted one; the message reports both sums when the assert
			// fails.
			Assert.True(toStraight < toDistorted / 2, toStraight + " " + toDistorted);
			// Undistorting a file that does not exist must return 0.
			Assert.Equal(0, CalibrationForm.cbUndistort(TestData.File("none.png"), TestData.File("none_und.png")));
		}
	}
}

/*
 * Checks image handling: adding, refusing, detecting and removing images and video frames, through
 * static cb calls and through the main window. TestForm subclasses CalibrationForm and reaches its
 * non-public fields and methods by reflection, and Discard closes it without the save question.
 * The DetectionTests constructor resets the image list and the single 9x6 template with field size
 * 30 before each fact, since xUnit builds a new instance per fact.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace CalibrationToolbox.Tests
{
	/// <summary>The main window, opened as the program opens it, with its image steps reachable.</summary>
	class TestForm : CalibrationForm
	{
		/// <summary>
		/// The base constructor gets what TestData.SaveLanguage returns for en-US.
		/// </summary>
		public TestForm() : base(TestData.SaveLanguage("en-US")) { }

		public bool Add(string path)
		{
			bool duplicate;
			// The duplicate flag is dropped; only the success of the add is returned.
			return AddImage(path, true, false, out duplicate);
		}

		public void Remove(int index) { RemoveImage(index); }

		public T Get<T>(string field)
		{
			// A misspelt field name makes GetField return null, and the call then throws.
			return (T)typeof(CalibrationForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
		}

		public void Set(string field, object value)
		{
			typeof(CalibrationForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, value);
		}

		public object Call(string method, params object[] args)
		{
			// The arguments go straight to Invoke, so handlers are called as Call(name, null,
			// EventArgs.Empty), with a null sender.
			return typeof(CalibrationForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, args);
		}

		/// <summary>Closes without the save question.</summary>
		public void Discard()
		{
			// The flag is cleared before Close so no save question blocks the test; Dispose then
			// frees the window.
			Set("bSaveUpdate", false);
			Close();
			Dispose();
		}
	}

	public class DetectionTests
	{
		public DetectionTests()
		{
			TestData.ClearImages();
			Assert.Equal(1, CalibrationForm.cbSetBoardSize(1, new int[] { 9 }, new int[] { 6 }));
			Assert.Equal(1, CalibrationForm.cbSetFieldSize(1, new double[] { 30 }));
		}

		static string Path0()
		{
			// The path of image 0 is copied into a 2048-character buffer.
			StringBuilder sb = new StringBuilder(2048);
			CalibrationForm.cbGetImagePath(0, sb);
			return sb.ToString();
		}

		[Fact]
		public void AddDetectAndRemoveImagesThroughTheWindow()
		{
			string board = TestData.SaveBoard("board.png");
			string blank = TestData.SaveBlank("blank.png");
			TestForm form = new TestForm();
			form.Show();
			try
			{
				MyTreeView tree = form.Get<MyTreeView>("ImageTree");
				Assert.True(form.Add(board));
				Assert.True(form.Add(blank));
				Assert.Equal(2, tree.Nodes.Count);

				form.DetectImage(tree.Nodes[0]);
				form.DetectImage(tree.Nodes[1]);
				// Detection colours each node by its result, and the module status agrees: 1 for
				// the board, 0 for the blank.
				Assert.Equal(form.Get<Color>("m_DetectedColor"), tree.Nodes[0].ForeColor);
				Assert.Equal(form.Get<Color>("m_UndetectedColor"), tree.Nodes[1].ForeColor);
				Assert.Equal(1, CalibrationForm.cbGetImageStatus(0));
				Assert.Equal(0, CalibrationForm.cbGetImageStatus(1));
				double[] x = null, y = null;
				Assert.True(form.Get<CalibPictureBox>("PicBox").GetDetectedPoints(ref x, ref y, 0));
				Assert.Equal(40, x.Length);

				// Removing the first image moves the second into its place everywhere.
				CalibPictureBox box = form.Get<CalibPictureBox>("PicBox");
				// Image 1 is shown before image 0 is removed, so the later ShowImage(1) must still
				// display after the indices shift.
				box.ShowImage(1);
				form.Remove(0);
				Assert.Equal(1, tree.Nodes.Count);
				Assert.Equal("blank.png", tree.Nodes[0].Text);
				Assert.Equal(blank, Path0());
				Assert.Equal(0, CalibrationForm.cbGetImageStatus(0));
				// The image now at index 1 shows, though the one shown before the removal had that index.
				Assert.True(form.Add(board));
				box.ShowImage(1);
				Assert.True(box.IsImage());
			}
			finally
			{
				form.Discard();
			}
		}

		[Fact]
		public void DetectAllRunsOnItsThreadWithTheChosenMethod()
		{
			TestForm form = new TestForm();
			form.Show();
			try
			{
				MyTreeView tree = form.Get<MyTreeView>("ImageTree");
				Assert.True(form.Add(TestData.SaveBoard("board.png")));
				Assert.True(form.Add(TestData.SaveBlank("blank.png")));
				Assert.True(form.Add(TestData.SaveBoard("board2.png")));
				// The two menu handlers set the method and resizing indices that the next asserts
				// read back as 1.
				form.Call("HolesDetMenu_Click", null, System.EventArgs.Empty);
				form.Call("AlwaysResizeMenu_Click", null, System.EventArgs.Empty);
				Assert.Equal(1, form.Call("GetDetectMethodIndex"));
				Assert.Equal(1, form.Call("GetDetectResizing"));

				form.Call("DetectAllImages");
				// The flag is true as soon as DetectAllImages returns, so detection is still
				// running on its own thread.
				Assert.True(form.Get<bool>("m_bActiveProcess"));
				System.DateTime end = System.DateTime.Now.AddSeconds(30);
				// Pumping messages lets the thread's updates reach the window, and the loop gives
				// up after 30 seconds.
				while (form.Get<bool>("m_bActiveProcess") && System.DateTime.Now < end)
					Application.DoEvents();
				Assert.False(form.Get<bool>("m_bActiveProcess"));
				Assert.Equal(new int[] { 1, 0, 1 }, new int[] { CalibrationForm.cbGetImageStatus(0), CalibrationForm.cbGetImageStatus(1), CalibrationForm.cbGetImageStatus(2) });
				Assert.Equal(form.Get<Color>("m_DetectedColor"), tree.Nodes[2].ForeColor);
				// The blank image's node ends unchecked, and the File menu is enabled again once
				// the process ends.
				Assert.False(tree.Nodes[1].Checked);
				Assert.True(form.Get<MenuItem>("FileMenu").Enabled);
			}
			finally
			{
				form.Discard();
			}
		}

		[Fact]
		public void RefusedImagesSetTheirFlags()
		{
			Assert.Equal("", Path0());
			string text = TestData.File("text.png");
			File.WriteAllText(text, "not an image");
			// A text file with an image extension is refused with the format flag and not the size
			// flag.
			Assert.Equal(0, CalibrationForm.cbAddImage(text));
			Assert.Equal(1, CalibrationForm.cbGetBadImageFormatFlag());
			Assert.Equal(0, CalibrationForm.cbGetBadImageSizeFlag());

			Assert.Equal(1, CalibrationForm.cbAddImage(TestData.SaveBoard("board.png")));
			// A good add clears the format flag set by the last call.
			Assert.Equal(0, CalibrationForm.cbGetBadImageFormatFlag());
			// A 200x150 image is refused by its size, and the format flag stays 0.
			Assert.Equal(0, CalibrationForm.cbAddImage(TestData.SaveBlank("small.png", 200, 150)));
			Assert.Equal(1, CalibrationForm.cbGetBadImageSizeFlag());
			Assert.Equal(0, CalibrationForm.cbGetBadImageFormatFlag());
		}

		[Fact]
		public void BoardSizesNeedTwoSidesOfTwoOrMoreAndOneOddSide()
		{
			// The second board, 6x6, has no odd side, and a side of 1 is too short; both calls
			// leave the constructor's one template.
			Assert.Equal(0, CalibrationForm.cbSetBoardSize(2, new int[] { 9, 6 }, new int[] { 6, 6 }));
			Assert.Equal(0, CalibrationForm.cbSetBoardSize(1, new int[] { 1 }, new int[] { 6 }));
			Assert.Equal(1, CalibrationForm.cbGetBoardCount());
			Assert.Equal(0, CalibrationForm.cbSetFieldSize(1, new double[] { 0 }));
			// A zero field size is refused, and the size set in the constructor stays.
			Assert.Equal(30.0, CalibrationForm.cbGetFieldSize(0));

			// A 5x4 board has an odd side, so the pair is taken, and field size 0 keeps 30.
			Assert.Equal(1, CalibrationForm.cbSetBoardSize(2, new int[] { 9, 5 }, new int[] { 6, 4 }));
			Assert.Equal(2, CalibrationForm.cbGetBoardCount());
			Assert.Equal(5, CalibrationForm.cbGetBoardWidth(1));
			Assert.Equal(4, CalibrationForm.cbGetBoardHeight(1));
			Assert.Equal(30.0, CalibrationForm.cbGetFieldSize(0));
		}

		[Fact]
		public void EveryMethodAndResizeModeStartsBesideTheBlackCornerInRowOrder()
		{
			Assert.Equal(1, CalibrationForm.cbAddImage(TestData.SaveBoard("board.png", 640, 480)));
			// All 12 pairs of detection method and resize mode must give the same corners.
			for (int method = 0; method < 4; method++)
				for (int resize = 0; resize < 3; resize++)
				{
					int[] mask = new int[1];
					Assert.True(1 == CalibrationForm.cbObjectDetect(0, method, resize, mask), "method " + method + " resize " + resize);
					Assert.Equal(1, mask[0]);

					int[] counts = new int[1], w = new int[1], h = new int[1], found = new int[1];
					double[] x = new double[40], y = new double[40];
					Assert.Equal(1, CalibrationForm.cbGetDetectionInfo(1, 0, new int[] { 0 }, counts, w, h, x, y, found));
					Assert.Equal(40, counts[0]);
					Assert.Equal(640, w[0]);
					Assert.Equal(1, found[0]);
					// Corner 0 beside the black corner square at (65, 60), pixel centres at whole numbers;
					// 8 corners a row, 30 px apart; the rows 30 px apart.
					double[] expected = { 94.5, 89.5, 124.5, 89.5, 304.5, 119.5 }, got = { x[0], y[0], x[1], y[1], x[7], y[8] };
					for (int k = 0; k < expected.Length; k++)
						Assert.Equal(expected[k], got[k], 1);
				}
		}

		[Fact]
		public void ASmallerTemplateIsNotFoundInsideALargerBoard()
		{
			// A 9x6 board on the left and a 5x4 board on the right of one image.
			string path = TestData.File("two.png");
			using (Bitmap b = TestData.Board(640, 300, 9, 6, 30, 30, 60))
			{
				using (Bitmap small = TestData.Board(200, 200, 5, 4, 30, 25, 40))
				using (Graphics g = Graphics.FromImage(b))
					g.DrawImage(small, 400, 50);
				b.Save(path, System.Drawing.Imaging.ImageFormat.Png);
			}
			// The 5x4 template comes first, so the 12 points read back belong to it.
			Assert.Equal(1, CalibrationForm.cbSetBoardSize(2, new int[] { 5, 9 }, new int[] { 4, 6 }));
			Assert.Equal(1, CalibrationForm.cbAddImage(path));
			for (int method = 0; method < 4; method++)
			{
				int[] mask = new int[2];
				Assert.Equal(1, CalibrationForm.cbObjectDetect(0, method, 0, mask));
				Assert.Equal(new int[] { 1, 1 }, mask);
				int[] counts = new int[1], w = new int[1], h = new int[1];
				double[] x = new double[12], y = new double[12];
				Assert.Equal(1, CalibrationForm.cbGetDetectionInfo(1, 0, new int[] { 0 }, counts, w, h, x, y, null));
				// All its corners lie right of x = 400, where the small board was drawn, so none
				// were taken from inside the 9x6 board.
				Assert.True(System.Linq.Enumerable.Min(x) > 400, "method " + method);
			}
		}

		[Fact]
		public void VideoFramesBecomeImagesThatShowAndDetect()
		{
			Bitmap[] frames = new Bitmap[6];
			for (int i = 0; i < frames.Length; i++)
				frames[i] = TestData.Board(320, 240, 9, 6, 20, 40 + i * 4, 40);
			string avi = TestData.SaveAvi("board.avi", frames);
			Assert.Equal(6, CalibrationForm.cbGetFrameCount(avi));
			// A missing file gives a count of zero or less.
			Assert.True(CalibrationForm.cbGetFrameCount(TestData.File("none.avi")) <= 0);

			TestForm form = new TestForm();
			form.Show();
			try
			{
				MyTreeView tree = form.Get<MyTreeView>("ImageTree");
				// The source is set to video before LoadVideo, which is given 2 here and turns the
				// six frames into three nodes.
				form.currentSource = CalibrationForm.SourceType.SOURCE_VIDEO;
				Assert.Equal(3, form.Call("LoadVideo", avi, 2));
				Assert.Equal(3, tree.Nodes.Count);
				// Image 0's path is the video file itself.
				Assert.Equal(avi, Path0());
				Assert.True(form.Get<CalibPictureBox>("PicBox").IsImage());
				// The buffer is sized from cbGetFrameSize, and the filled bytes must load as a
				// 320x240 bitmap.
				byte[] bmp = new byte[CalibrationForm.cbGetFrameSize()];
				Assert.Equal(bmp.Length, CalibrationForm.cbGetFrame(2, bmp));
				using (Bitmap frame = new Bitmap(new MemoryStream(bmp)))
					Assert.Equal(new Size(320, 240), frame.Size);
				form.DetectImage(tree.Nodes[2]);
				Assert.Equal(1, CalibrationForm.cbGetImageStatus(2));

				// A second video and images are refused.
				Dialogs.AnswerMessage(DialogResult.OK);
				form.ImportFromVideo_Click();
				Dialogs.AnswerMessage(DialogResult.OK);
				form.AddImage_Click();
				Assert.Equal(3, tree.Nodes.Count);
			}
			finally
			{
				form.Discard();
			}
		}
	}
}

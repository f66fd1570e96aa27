/*
 * Drives the calibration module through CalibrationForm's static cb calls and through the main
 * window, using synthetic views from TestData. Calibrate fills coordinate buffers with 40 corners
 * per view and passes one 9x6 template with every view masked in. The facts then check intrinsics,
 * per-parameter errors, extrinsics, transitions between two boards, export files, project saving
 * and the failure on too few views. The module keeps its state between calls, so each fact sets
 * boards, adds images or calibrates before it reads results.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Xunit;

namespace CalibrationToolbox.Tests
{
	public class CalibrationTests
	{
		static readonly int[] W = { 9 }, H = { 6 };
		static readonly double[] Size = { 30 };

		/// <summary>Calibrates the given views of one 9x6 board (or a single view) through the module.</summary>
		static int Calibrate(int views, int type)
		{
			// Each view owns a block of 40 slots, because a 9x6 board has 8x5 inner corners; view
			// i starts at i * 40, so view 2 fills slots 80 to 119.
			double[] x = new double[views * 40], y = new double[views * 40];
			for (int i = 0; i < views; i++)
				TestData.Corners(9, 6, 30, TestData.Poses[i], x, y, i * 40);
			int[] counts = new int[views], mask = new int[views];
			// One count per view for the single template, and a mask of 1 puts every view into the
			// calibration.
			for (int i = 0; i < views; i++) { counts[i] = 40; mask[i] = 1; }
			return CalibrationForm.cbCalibrate(1, W, H, Size, views, counts, mask, 640, 480, x, y, type);
		}

		[Fact]
		public void CalibratesRenderedViewsThroughTheWindow()
		{
			TestData.ClearImages();
			// The template and its field size are set before the window opens, so detection in the
			// window looks for the 9x6 board.
			Assert.Equal(1, CalibrationForm.cbSetBoardSize(1, W, H));
			Assert.Equal(1, CalibrationForm.cbSetFieldSize(1, Size));
			TestForm form = new TestForm();
			form.Show();
			try
			{
				MyTreeView tree = form.Get<MyTreeView>("ImageTree");
				for (int i = 0; i < TestData.Poses.Length; i++)
				{
					Assert.True(form.Add(TestData.SaveView("view" + i + ".png", TestData.Poses[i])));
					// Each view is detected right after it is added, so node i and module image i
					// are the same view when the status is checked.
					form.DetectImage(tree.Nodes[i]);
					Assert.Equal(1, CalibrationForm.cbGetImageStatus(i));
				}
				// The type is picked through the menu handler before RunCalibration, so the run
				// uses the type chosen there.
				form.Call("NativeCbTypeMenu_Click", null, EventArgs.Empty);
				form.RunCalibration();

				Assert.Equal(1, CalibrationForm.cbGetCalibrationStatus());
				double[] fx = new double[1], fy = new double[1], cx = new double[1], cy = new double[1];
				Assert.Equal(1, CalibrationForm.cbGetIntrinsicPars(fx, fy, cx, cy));
				Assert.InRange(fx[0], TestData.F - 8, TestData.F + 8);
				Assert.InRange(fy[0], TestData.F - 8, TestData.F + 8);
				Assert.InRange(cx[0], TestData.Cx - 3, TestData.Cx + 3);
				Assert.InRange(cy[0], TestData.Cy - 3, TestData.Cy + 3);
				// The Reproject tab shows the box with the reprojected corners of each image.
				CalibPictureBox box = form.Get<CalibPictureBox>("PicBox");
				// Selecting the third tab moves the shared picture box onto the Reproject page,
				// which the next assertion checks through its Parent.
				form.Get<TabControl>("cbTabCtrl").SelectedIndex = 2;
				Assert.Same(form.Get<MyTabPage>("ReprojectPage"), box.Parent);
				System.Collections.ArrayList reprojected = (System.Collections.ArrayList)typeof(CalibPictureBox)
					.GetField("m_vReprojPointsX", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
				// The reprojected X list holds one array per image, and the last one has all 40
				// corners.
				Assert.Equal(40, ((double[])reprojected[TestData.Poses.Length - 1]).Length);

				CalibrationProject proj = form.Get<CalibrationProject>("CalibProj");
				ListView results = form.Get<ListView>("ResultsList");
				Assert.Equal(1, proj.GetResultsCount());

				// A row opens whole in its own dialog.
				ListViewItem row = results.Items[4];
				row.Selected = true;
				string shown = null;
				// The handler is registered before the double-click, so it runs on the dialog the
				// click opens: it copies the value text and closes the dialog so the test can go
				// on.
				Dialogs.Answer<ShowTreeViewItem>(d =>
				{
					shown = Dialogs.Control<TextBox>(d, "ValueText").Text;
					d.Close();
				});
				form.Call("ResultsList_DoubleClick", null, EventArgs.Empty);
				Assert.Equal(row.SubItems[1].Text, shown);

				// The project saves its images and result.
				string file = TestData.File("calibrated.xml");
				// Setting the path and the active flag first makes SaveProject write to this file.
				form.Set("m_sPathToProject", file);
				form.Set("m_bProjectActive", true);
				form.SaveProject(false);
				// A fresh project with a fixed culture reads the file back, so the counts below
				// come from disk and not from the window's project.
				CalibrationProject saved = new CalibrationProject(new CultureInfo("en-US"));
				Assert.True(saved.Load(file));
				Assert.Equal(1, saved.GetResultsCount());
				CalibrationForm.SourceType source;
				System.Collections.ArrayList images;
				saved.GetImages(out source, out images);
				Assert.Equal(TestData.Poses.Length, images.Count);

				// Clearing must empty both the visible list and the project's result count.
				form.Call("ClearResultsMenu_Click", null, EventArgs.Empty);
				Assert.Empty(results.Items);
				Assert.Equal(0, proj.GetResultsCount());
			}
			finally
			{
				form.Discard();
			}
		}

		[Fact]
		public void ExportsZhangFilesOfTheDetectedViews()
		{
			TestData.ClearImages();
			// The second template is on no view.
			Assert.Equal(1, CalibrationForm.cbSetBoardSize(2, new int[] { 9, 5 }, new int[] { 6, 4 }));
			Assert.Equal(1, CalibrationForm.cbSetFieldSize(2, new double[] { 30, 30 }));
			string dir = TestData.File("zhang");
			TestForm form = new TestForm();
			form.Show();
			try
			{
				MyTreeView tree = form.Get<MyTreeView>("ImageTree");
				for (int i = 0; i < 2; i++)
				{
					Assert.True(form.Add(TestData.SaveView("export" + i + ".png", TestData.Poses[i])));
					form.DetectImage(tree.Nodes[i]);
				}
				// The answer is queued before the menu click: it fills the folder and presses OK
				// on the export dialog.
				Dialogs.Answer<ExportCalibData>(d =>
				{
					Dialogs.Control<TextBox>(d, "ExpDir").Text = dir;
					Dialogs.Control<Button>(d, "buttonOK").PerformClick();
				});
				form.Call("ZhangExportMenu_Click", null, EventArgs.Empty);
			}
			finally
			{
				form.Discard();
			}

			// Five rows of eight corners: image points in pixels, world points in mm; the board not
			// found gives no rows in either file.
			string[] image = System.IO.File.ReadAllLines(System.IO.Path.Combine(dir, "export1_Zhang_2D.txt"));
			string[] world = System.IO.File.ReadAllLines(System.IO.Path.Combine(dir, "export1_Zhang_3D.txt"));
			Assert.Equal(5, image.Length);
			Assert.Equal(5, world.Length);
			double[] x = new double[40], y = new double[40];
			TestData.Corners(9, 6, 30, TestData.Poses[1], x, y, 0);
			string[] first = image[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			// Each row has 16 values, two for each of its 8 corners.
			Assert.Equal(16, first.Length);
			double u = double.Parse(first[0], CultureInfo.InvariantCulture);
			// The first value may match either end of the row order, corner 0 or corner 39, within
			// 1.5 px.
			Assert.True(Math.Abs(u - x[0]) < 1.5 || Math.Abs(u - x[39]) < 1.5, u.ToString());
			string[] last = world[4].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			// The last corner of the last world row lies at 7 * 30 = 210 and 4 * 30 = 120 mm.
			Assert.Equal(210.0, double.Parse(last[14], CultureInfo.InvariantCulture));
			Assert.Equal(120.0, double.Parse(last[15], CultureInfo.InvariantCulture));
		}

		[Fact]
		public void FewerThanTwoViewsFailAndClearTheStatus()
		{
			// A good four-view calibration is run first so that status is 1, and the one-view run
			// that follows is seen to reset it to 0.
			Assert.Equal(1, Calibrate(4, 0));
			Assert.Equal(1, CalibrationForm.cbGetCalibrationStatus());
			Assert.Equal(0, Calibrate(1, 0));
			Assert.Equal(0, CalibrationForm.cbGetCalibrationStatus());
			// With the status cleared, the intrinsics call also fails.
			Assert.Equal(0, CalibrationForm.cbGetIntrinsicPars(new double[1], new double[1], new double[1], new double[1]));
		}

		[Fact]
		public void EachTypeFindsTheCameraAndItsErrorsFollowTheCovariance()
		{
			for (int type = 0; type < 3; type++)
			{
				Assert.Equal(1, Calibrate(6, type));
				double[] fx = new double[1], fy = new double[1], cx = new double[1], cy = new double[1];
				double[] dist = new double[4], errors = new double[8];
				CalibrationForm.cbGetCameraPars(fx, fy, cx, cy, dist, errors);
				// Every type must recover the synthetic camera to two decimals, because the views
				// carry no noise.
				Assert.Equal(TestData.F, fx[0], 2);
				Assert.Equal(TestData.Cy, cy[0], 2);
				Assert.Equal(TestData.K1, dist[0], 3);

				int[] n = new int[1];
				CalibrationForm.cbGetCovariationSize(n);
				Assert.Equal(8, n[0]);
				double[] cov = new double[64];
				Assert.Equal(1, CalibrationForm.cbGetCovariationMatrix(cov));
				for (int i = 0; i < 8; i++)
					Assert.Equal(Math.Sqrt(cov[i * 9]), errors[i], 9);

				// Noise-free views reproject onto themselves.
				double[] ex = new double[1], ey = new double[1];
				CalibrationForm.cbGetAllImagesError(ex, ey);
				Assert.InRange(ex[0], 0, 0.01);
				double[] rx = new double[40], ry = new double[40], x = new double[40], y = new double[40];
				// Reprojected corners of view 2 must match the corners TestData computes for that
				// pose.
				Assert.Equal(1, CalibrationForm.cbGetReprojectionPoints(2, rx, ry));
				TestData.Corners(9, 6, 30, TestData.Poses[2], x, y, 0);
				Assert.Equal(x[39], rx[39], 2);
				Assert.Equal(y[39], ry[39], 2);
			}
		}

		[Fact]
		public void ExtrinsicsAndTheirInverse()
		{
			Assert.Equal(1, Calibrate(6, 1));
			double[] t = new double[3], r = new double[9], inv = new double[16];
			Assert.Equal(1, CalibrationForm.cbGetExtrinsicImagePars(3, t, r, inv));
			Assert.Equal(TestData.Poses[3][4], t[2], 1);
			// [R t; 0 1] times its inverse is the identity.
			double[] m = { r[0], r[1], r[2], t[0], r[3], r[4], r[5], t[1], r[6], r[7], r[8], t[2], 0, 0, 0, 1 };
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
				{
					double s = 0;
					for (int k = 0; k < 4; k++) s += m[i * 4 + k] * inv[k * 4 + j];
					Assert.Equal(i == j ? 1.0 : 0.0, s, 6);
				}
			// Only views 0 to 5 exist after a six-view run, so index 6 fails.
			Assert.Equal(0, CalibrationForm.cbGetExtrinsicImagePars(6, t, r, inv));
			double[] T = new double[18], R = new double[18];
			Assert.Equal(1, CalibrationForm.cbGetExtrinsicPars(T, R));
			// T holds three values per view, so view 3's first value is at 3 * 3 = 9.
			Assert.Equal(t[0], T[9], 6);
		}

		[Fact]
		public void TransitionsNeedTheNewTypeAndTwoBoards()
		{
			// A 9x6 board and a 5x4 board fixed 300 mm to its right on the same plane.
			int views = 6, points = 40 + 12;
			double[] x = new double[views * points], y = new double[views * points];
			int[] counts = new int[views * 2], mask = new int[views * 2];
			for (int i = 0; i < views; i++)
			{
				// Each view holds 52 points: the 40 big-board corners first, then the 12
				// small-board corners in row order at offset 40 + r * 4 + c.
				TestData.Corners(9, 6, 30, TestData.Poses[i], x, y, i * points);
				double[] pose = TestData.Poses[i];
				for (int r = 0; r < 3; r++)
					for (int c = 0; c < 4; c++)
					{
						System.Drawing.PointF p = TestData.Project(300 + c * 20, r * 20, pose);
						x[i * points + 40 + r * 4 + c] = p.X;
						y[i * points + 40 + r * 4 + c] = p.Y;
					}
				// Counts and masks have two entries per view, one for each template, in template
				// order.
				counts[i * 2] = 40; counts[i * 2 + 1] = 12; mask[i * 2] = mask[i * 2 + 1] = 1;
			}
			int[] w = { 9, 5 }, h = { 6, 4 };
			double[] size = { 30, 20 };
			double[] T = new double[6], Wr = new double[6];

			Assert.Equal(1, CalibrationForm.cbCalibrate(2, w, h, size, views, counts, mask, 640, 480, x, y, 0));
			// Type 0 calibrates but gives no transition parameters.
			Assert.Equal(0, CalibrationForm.cbGetTransitionPars(T, Wr));

			Assert.Equal(1, CalibrationForm.cbCalibrate(2, w, h, size, views, counts, mask, 640, 480, x, y, 2));
			Assert.Equal(1, CalibrationForm.cbGetTransitionPars(T, Wr));
			// The board that is not the base template must sit 300 mm along x from the base, with
			// the sign set by which one is base, and on the same plane, so z is 0.
			int other = 1 - CalibrationForm.cbGetBaseTemplate();
			Assert.Equal(other == 1 ? 300 : -300, T[other * 3], 1);
			Assert.Equal(0, T[other * 3 + 2], 1);
			Assert.Equal(0, Wr[other * 3 + 1], 3);
		}
	}
}

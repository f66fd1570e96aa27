using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

// The native modules keep one global state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalibrationToolbox.Tests
{
	/// <summary>
	/// Images, videos and views that the tests make, and the program's state reset between tests.
	/// </summary>
	static class TestData
	{
		// The export dialogs accept only folders whose path holds a drive colon.
		public static readonly string Dir = Path.Combine(Path.GetTempPath(), "cbtests_" + System.Diagnostics.Process.GetCurrentProcess().Id, "C:");

		public static string File(string name)
		{
			Directory.CreateDirectory(Dir);
			return Path.Combine(Dir, name);
		}

		/// <summary>A flat chessboard of squaresX x squaresY squares of sq pixels with a white margin.</summary>
		public static Bitmap Board(int width, int height, int squaresX, int squaresY, int sq, int left, int top)
		{
			Bitmap b = new Bitmap(width, height, PixelFormat.Format24bppRgb);
			using (Graphics g = Graphics.FromImage(b))
			{
				g.Clear(Color.White);
				for (int r = 0; r < squaresY; r++)
					for (int c = 0; c < squaresX; c++)
						if ((r + c) % 2 == 0)
							g.FillRectangle(Brushes.Black, left + c * sq, top + r * sq, sq, sq);
			}
			return b;
		}

		public static string SaveBoard(string name, int width = 400, int height = 300)
		{
			string path = File(name);
			using (Bitmap b = Board(width, height, 9, 6, 30, 65, 60))
				b.Save(path, ImageFormat.Png);
			return path;
		}

		public static string SaveBlank(string name, int width = 400, int height = 300)
		{
			string path = File(name);
			using (Bitmap b = new Bitmap(width, height))
			using (Graphics g = Graphics.FromImage(b))
			{
				g.Clear(Color.Gray);
				b.Save(path, ImageFormat.Png);
			}
			return path;
		}

		/// <summary>An uncompressed AVI (RIFF, 24-bit DIB frames) of the given frames.</summary>
		public static string SaveAvi(string name, Bitmap[] frames)
		{
			int w = frames[0].Width, h = frames[0].Height, frameSize = w * h * 3;
			string path = File(name);
			using (BinaryWriter o = new BinaryWriter(System.IO.File.Create(path)))
			{
				Action<string> four = s => o.Write(Encoding.ASCII.GetBytes(s));
				int movi = 4 + frames.Length * (8 + frameSize);
				int hdrl = 4 + (8 + 56) + (8 + 4 + (8 + 56) + (8 + 40));
				four("RIFF"); o.Write(4 + (8 + hdrl) + (8 + movi) + (8 + 16 * frames.Length)); four("AVI ");
				four("LIST"); o.Write(hdrl); four("hdrl");
				four("avih"); o.Write(56);
				foreach (int v in new int[] { 200000, 0, 0, 0x10, frames.Length, 0, 1, frameSize, w, h, 0, 0, 0, 0 }) o.Write(v);
				four("LIST"); o.Write(4 + (8 + 56) + (8 + 40)); four("strl");
				four("strh"); o.Write(56); four("vids"); four("DIB ");
				foreach (int v in new int[] { 0, 0, 0, 1, 5, 0, frames.Length, frameSize, -1, 0 }) o.Write(v);
				o.Write((short)0); o.Write((short)0); o.Write((short)w); o.Write((short)h);
				four("strf"); o.Write(40);
				o.Write(40); o.Write(w); o.Write(h); o.Write((short)1); o.Write((short)24); o.Write(0); o.Write(frameSize); o.Write(0); o.Write(0); o.Write(0); o.Write(0);
				four("LIST"); o.Write(movi); four("movi");
				foreach (Bitmap f in frames)
				{
					four("00db"); o.Write(frameSize);
					for (int y = h - 1; y >= 0; y--)
						for (int x = 0; x < w; x++)
						{
							Color c = f.GetPixel(x, y);
							o.Write(c.B); o.Write(c.G); o.Write(c.R);
						}
				}
				four("idx1"); o.Write(16 * frames.Length);
				for (int i = 0; i < frames.Length; i++)
				{
					four("00db"); o.Write(0x10); o.Write(4 + i * (8 + frameSize)); o.Write(frameSize);
				}
			}
			return path;
		}

		/// <summary>Removes every image the detection module holds.</summary>
		public static void ClearImages()
		{
			StringBuilder sb = new StringBuilder(2048);
			for (;;)
			{
				CalibrationForm.cbGetImagePath(0, sb);
				if (sb.ToString() == "") break;
				CalibrationForm.cbRemoveImage(0);
			}
		}

		/// <summary>Points settings at a test folder with the language already chosen.</summary>
		public static string SaveLanguage(string language)
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Dir, "config"));
			string appDir = AppDomain.CurrentDomain.BaseDirectory;
			SettingsReader settings = new SettingsReader(appDir);
			string file = (string)typeof(SettingsReader).GetField("m_sSettingsFile", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(settings);
			System.IO.File.WriteAllLines(file, new string[] { "", language });
			GC.SuppressFinalize(settings);
			return appDir;
		}

		/// <summary>The camera the views are made with: f, cx, cy and radial distortion k1.</summary>
		public const double F = 800, Cx = 320, Cy = 240, K1 = -0.05;

		/// <summary>Poses (rotation about x and y, translation in mm) of the views.</summary>
		public static readonly double[][] Poses = {
			new double[] { 0.3, 0.1, -120, -75, 650 }, new double[] { -0.3, 0.2, -130, -70, 700 },
			new double[] { 0.1, -0.35, -110, -90, 620 }, new double[] { 0.35, 0.3, -140, -60, 720 },
			new double[] { -0.2, -0.3, -100, -100, 600 }, new double[] { 0.05, 0.4, -150, -75, 680 } };

		/// <summary>A board plane point (mm) seen by the camera at a pose.</summary>
		public static PointF Project(double X, double Y, double[] pose, double k1 = K1)
		{
			double cx = Math.Cos(pose[0]), sx = Math.Sin(pose[0]), cy = Math.Cos(pose[1]), sy = Math.Sin(pose[1]);
			// R = Ry * Rx
			double y1 = cx * Y, z1 = sx * Y;
			double x2 = cy * X + sy * z1 + pose[2], y2 = y1 + pose[3], z2 = -sy * X + cy * z1 + pose[4];
			double xn = x2 / z2, yn = y2 / z2, d = 1 + k1 * (xn * xn + yn * yn);
			return new PointF((float)(F * xn * d + Cx), (float)(F * yn * d + Cy));
		}

		/// <summary>Inner corners of a W x H squares board (row-major, W-1 a row) at a pose.</summary>
		public static void Corners(int w, int h, double size, double[] pose, double[] outX, double[] outY, int offset)
		{
			for (int r = 0; r < h - 1; r++)
				for (int c = 0; c < w - 1; c++)
				{
					PointF p = Project(c * size, r * size, pose);
					outX[offset] = p.X;
					outY[offset++] = p.Y;
				}
		}

		/// <summary>A 640x480 view of a 9x6 squares board of 30 mm (white margin of one square).</summary>
		public static string SaveView(string name, double[] pose, double k1 = K1)
		{
			string path = File(name);
			using (Bitmap b = new Bitmap(640, 480, PixelFormat.Format24bppRgb))
			using (Graphics g = Graphics.FromImage(b))
			{
				g.Clear(Color.Gray);
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				g.FillPolygon(Brushes.White, Quad(-60, -60, 9 * 30 + 60 - 30, 6 * 30 + 60 - 30, pose, k1));
				for (int r = 0; r < 6; r++)
					for (int c = 0; c < 9; c++)
						if ((r + c) % 2 == 0)
							g.FillPolygon(Brushes.Black, Quad((c - 1) * 30, (r - 1) * 30, c * 30, r * 30, pose, k1));
				b.Save(path, ImageFormat.Png);
			}
			return path;
		}

		static PointF[] Quad(double x0, double y0, double x1, double y1, double[] pose, double k1)
		{
			return new PointF[] { Project(x0, y0, pose, k1), Project(x1, y0, pose, k1), Project(x1, y1, pose, k1), Project(x0, y1, pose, k1) };
		}
	}
}

namespace CalibrationToolbox.Tests
{
	using System.Windows.Forms;

	/// <summary>Answers the next modal dialog of type T once it is shown.</summary>
	static class Dialogs
	{
		public static void Answer<T>(Action<T> answer, Func<Form, bool> match = null) where T : Form
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
					if (f is T && f.Visible && (match == null || match(f)))
					{
						timer.Stop();
						timer.Dispose();
						answer((T)f);
						return;
					}
			};
			timer.Start();
		}

		/// <summary>Answers the next message box with the given button.</summary>
		public static void AnswerMessage(DialogResult result)
		{
			Answer<Form>(f => f.DialogResult = result, f => f.GetType().Name == "MessageBoxForm");
		}

		public static C Control<C>(Form form, string name)
		{
			return (C)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}
	}
}

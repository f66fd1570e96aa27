/*
 * Checks how CalibPictureBox maps between image and window coordinates when the image is fitted,
 * after one zoom step and after a drag pan, and that panning stops once the image is unloaded.
 * ToWindow and ToImage wrap the box's array-based converters for a single point. BitmapStream
 * supplies a blank BMP to load, and each step traces exact pixel values through the mapping.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace CalibrationToolbox.Tests
{
	public class PictureBoxExTests
	{
		static PointF ToWindow(CalibPictureBox box, PointF p)
		{
			// The converters fill a caller-supplied array, so a one-element array carries the
			// single result; asserting the returned flag makes a refused conversion fail here
			// instead of yielding an empty point.
			PointF[] r = new PointF[1];
			Assert.True(box.ConvertImageToWindow(new PointF[] { p }, r));
			return r[0];
		}

		static PointF ToImage(CalibPictureBox box, PointF p)
		{
			PointF[] r = new PointF[1];
			Assert.True(box.ConvertWindowToImage(new PointF[] { p }, r));
			return r[0];
		}

		static Stream BitmapStream(int w, int h)
		{
			MemoryStream ms = new MemoryStream();
			using (Bitmap b = new Bitmap(w, h)) b.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
			// Rewinding is needed because Save leaves the position at the end, and reading from
			// there would find no image data.
			ms.Position = 0;
			return ms;
		}

		[Fact]
		public void MapsImagePointsToTheWindowAndBackAtFitAndAfterZoomIn()
		{
			using (Form f = new Form())
			using (CalibPictureBox box = new CalibPictureBox())
			{
				box.Size = new Size(300, 200);
				f.Controls.Add(box);
				f.Show();
				Stream s = BitmapStream(400, 400);
				Assert.True(box.LoadImage(ref s, 0));
				// LoadImage takes the stream by ref, so s is disposed after the call whatever
				// stream it then holds.
				s.Dispose();

				// Fit: 400x400 into 300x200 is 50 %, centred horizontally.
				Assert.Equal(50f, box.GetZoomPercentF(), 3);
				// Fit scale is min(300/400, 200/400) = 0.5, so the image is drawn 200x200 and
				// offset (300 - 200) / 2 = 50 px; image (0,0) lands at (50,0) and (400,400) at
				// (250,200).
				PointF w = ToWindow(box, new PointF(0, 0));
				Assert.Equal(50f, w.X, 3);
				Assert.Equal(0f, w.Y, 3);
				w = ToWindow(box, new PointF(400, 400));
				Assert.Equal(250f, w.X, 3);
				Assert.Equal(200f, w.Y, 3);
				Assert.False(box.IsPan());

				box.ZoomIn();
				Assert.Equal(75f, box.GetZoomPercentF(), 3);
				Assert.True(box.IsPan());
				PointF p = new PointF(123, 321);
				PointF back = ToImage(box, ToWindow(box, p));
				Assert.Equal(p.X, back.X, 2);
				Assert.Equal(p.Y, back.Y, 2);
				// Panning by 10 px moves the mapped point by 10 px.
				int hPos, hMax, hMin;
				box.GetHScrollInfo(out hPos, out hMax, out hMin);
				PointF before = ToWindow(box, p);
				box.SetStartPoint(new Point(50, 50));
				// Dragging from x 50 to x 40 is a 10 px move left, which is expected to raise the
				// horizontal scroll position by 10, clamped at hMax.
				box.SetEndPoint(new Point(40, 50));
				box.MoveImage();
				int hPos2;
				box.GetHScrollInfo(out hPos2, out hMax, out hMin);
				Assert.Equal(System.Math.Min(hPos + 10, hMax), hPos2);
				// The window X shifts by the scroll change actually applied, so a clamped pan is
				// still checked exactly; from hPos 0 with hMax 5, for example, the point moves 5
				// px left.
				Assert.Equal(before.X - (hPos2 - hPos), ToWindow(box, p).X, 2);

				// With no image there is nothing to pan.
				box.UnloadImage();
				Assert.False(box.IsPan());
			}
		}
	}
}

// DetectionManagerMdl: holds the project's images and video frames, the board templates and the chessboard detection results.
#include <algorithm>
#include <cmath>
#include <cstdio>
#include <cstring>
#include <string>
#include <vector>
#include <opencv2/core.hpp>
#include <opencv2/imgproc.hpp>
#include <opencv2/imgcodecs.hpp>
#include <opencv2/calib3d.hpp>
#include <opencv2/videoio.hpp>

#define CB_EXPORT extern "C" __attribute__((visibility("default")))

// One entry of the image list; its index is the index of the tree node.
struct cbImage
{
	std::string sPath;								// as given; for a video frame the video's path
	cv::Mat Frame;									// decoded video frame, empty for an image file
	cv::Size ImSize;
	std::vector<int> Found;							// per board: found at the last detection
	std::vector<std::vector<cv::Point2f>> Corners;	// per board: inner corners, W-1 per row
};

static std::vector<cbImage> g_Images;
static std::vector<int> g_BoardWidth;		// in squares
static std::vector<int> g_BoardHeight;
static std::vector<double> g_FieldSize;		// square size in mm
static int g_iBadImageFormat = 0;
static int g_iBadImageSize = 0;

// Paths arrive as the C# builds them, with backslashes.
static std::string cbLocalPath(const char* in_cPath)
{
	std::string sPath = in_cPath ? in_cPath : "";
	std::replace(sPath.begin(), sPath.end(), '\\', '/');
	return sPath;
}

static bool cbValidImage(int in_iImageIndex)
{
	return in_iImageIndex >= 0 && in_iImageIndex < (int)g_Images.size();
}

static bool cbValidBoard(int in_iBoard)
{
	return in_iBoard >= 0 && in_iBoard < (int)g_BoardWidth.size();
}

static cbImage cbNewImage(const std::string& in_sPath, const cv::Size& in_Size)
{
	cbImage Image;
	Image.sPath = in_sPath;
	Image.ImSize = in_Size;
	Image.Found.assign(g_BoardWidth.size(), 0);
	Image.Corners.resize(g_BoardWidth.size());
	return Image;
}

static cv::Mat cbGreyImage(const cbImage& in_Image)
{
	cv::Mat Grey;
	if(in_Image.Frame.empty())
		Grey = cv::imread(cbLocalPath(in_Image.sPath.c_str()), cv::IMREAD_GRAYSCALE);
	else
		cv::cvtColor(in_Image.Frame, Grey, cv::COLOR_BGR2GRAY);
	return Grey;
}

// One detector: 0 squares (quads filtered), 1 holes (saddle points, SB), 2 OpenCV native, 3 all in turn.
static bool cbFindBoard(const cv::Mat& in_Grey, cv::Size in_Pattern, int in_iMethod, std::vector<cv::Point2f>& out_Corners)
{
	if(in_iMethod == 3)
	{
		for(int iMethod = 0; iMethod < 3; iMethod++)
			if(cbFindBoard(in_Grey, in_Pattern, iMethod, out_Corners))
				return true;
		return false;
	}
	try
	{
		switch(in_iMethod)
		{
		case 0:
			return cv::findChessboardCorners(in_Grey, in_Pattern, out_Corners,
				cv::CALIB_CB_ADAPTIVE_THRESH | cv::CALIB_CB_NORMALIZE_IMAGE | cv::CALIB_CB_FILTER_QUADS);
		case 1:
		{
			// SB also accepts part of a larger board; with CB_LARGER it reports the whole one, which is then not this template.
			cv::Mat Meta;
			bool bFound = cv::findChessboardCornersSB(in_Grey, in_Pattern, out_Corners,
				cv::CALIB_CB_NORMALIZE_IMAGE | cv::CALIB_CB_EXHAUSTIVE | cv::CALIB_CB_LARGER, Meta);
			return bFound && Meta.size() == in_Pattern;
		}
		case 2:
			return cv::findChessboardCorners(in_Grey, in_Pattern, out_Corners,
				cv::CALIB_CB_ADAPTIVE_THRESH | cv::CALIB_CB_NORMALIZE_IMAGE);
		}
	}
	catch(const cv::Exception&)
	{
		// a pattern OpenCV refuses (fewer than 3 inner corners a side) is simply not found
	}
	return false;
}

// Resize 0: full size only; 1: half size only; 2: full size, then half size. Corners are refined at full size.
static bool cbDetectBoard(const cv::Mat& in_Grey, cv::Size in_Pattern, int in_iMethod, int in_iResize,
						  std::vector<cv::Point2f>& out_Corners)
{
	bool bFound = false;
	if(in_iResize != 1)
		bFound = cbFindBoard(in_Grey, in_Pattern, in_iMethod, out_Corners);
	if(!bFound && in_iResize != 0)
	{
		cv::Mat Half;
		cv::resize(in_Grey, Half, cv::Size(), 0.5, 0.5, cv::INTER_AREA);
		bFound = cbFindBoard(Half, in_Pattern, in_iMethod, out_Corners);
		for(cv::Point2f& Corner : out_Corners)
			Corner = Corner * 2.0f + cv::Point2f(0.5f, 0.5f);
	}
	if(!bFound)
		return false;

	// The search window stays inside the square around each corner.
	float fMinDist = 1e9f;
	for(size_t k = 0; k + 1 < out_Corners.size(); k++)
	{
		if((int)(k % in_Pattern.width) != in_Pattern.width - 1)
			fMinDist = std::min(fMinDist, (float)cv::norm(out_Corners[k + 1] - out_Corners[k]));
		if(k + in_Pattern.width < out_Corners.size())
			fMinDist = std::min(fMinDist, (float)cv::norm(out_Corners[k + in_Pattern.width] - out_Corners[k]));
	}
	int iWin = std::max(2, std::min(11, (int)(fMinDist / 3)));
	cv::cornerSubPix(in_Grey, out_Corners, cv::Size(iWin, iWin), cv::Size(-1, -1),
					 cv::TermCriteria(cv::TermCriteria::EPS + cv::TermCriteria::COUNT, 30, 0.01));

	// With one odd side the corner squares at the ends of a diagonal differ in colour; whichever end the
	// detector started from, corner 0 is put beside the black one.
	cv::Point2f Right = out_Corners[1] - out_Corners[0], Down = out_Corners[in_Pattern.width] - out_Corners[0];
	cv::Mat Corner, Beside;
	cv::getRectSubPix(in_Grey, cv::Size(iWin, iWin), out_Corners[0] - (Right + Down) * 0.5f, Corner);
	cv::getRectSubPix(in_Grey, cv::Size(iWin, iWin), out_Corners[0] + (Right - Down) * 0.5f, Beside);
	if(cv::mean(Corner)[0] > cv::mean(Beside)[0])
		std::reverse(out_Corners.begin(), out_Corners.end());
	return true;
}

//------------------------------------------------ images
CB_EXPORT int cbGetBadImageSizeFlag()
{
	return g_iBadImageSize;
}

CB_EXPORT int cbGetBadImageFormatFlag()
{
	return g_iBadImageFormat;
}

CB_EXPORT int cbAddImage(const char* in_cPathToImage)
{
	g_iBadImageFormat = 0;
	g_iBadImageSize = 0;
	try
	{
		cv::Mat Image = cv::imread(cbLocalPath(in_cPathToImage), cv::IMREAD_GRAYSCALE);
		if(Image.empty())
		{
			g_iBadImageFormat = 1;
			return 0;
		}
		// one camera, one image size
		if(!g_Images.empty() && Image.size() != g_Images[0].ImSize)
		{
			g_iBadImageSize = 1;
			return 0;
		}
		g_Images.push_back(cbNewImage(in_cPathToImage ? in_cPathToImage : "", Image.size()));
		return 1;
	}
	catch(const std::exception&)
	{
		g_iBadImageFormat = 1;
		return 0;
	}
}

CB_EXPORT void cbRemoveImage(int in_iImageIndex)
{
	if(cbValidImage(in_iImageIndex))
		g_Images.erase(g_Images.begin() + in_iImageIndex);
}

CB_EXPORT void cbGetImagePath(int in_iImageIndex, char* out_ImPath)
{
	if(!out_ImPath)
		return;
	const char* cPath = cbValidImage(in_iImageIndex) ? g_Images[in_iImageIndex].sPath.c_str() : "";
	std::snprintf(out_ImPath, 2048, "%s", cPath);
}

CB_EXPORT int cbGetImageStatus(int in_iImageIndex)
{
	if(!cbValidImage(in_iImageIndex))
		return 0;
	const std::vector<int>& Found = g_Images[in_iImageIndex].Found;
	return std::find(Found.begin(), Found.end(), 1) != Found.end() ? 1 : 0;
}

CB_EXPORT void cbGetDetectedMask(int in_iImageNumber, int* out_iMask)
{
	for(size_t j = 0; j < g_BoardWidth.size(); j++)
		out_iMask[j] = cbValidImage(in_iImageNumber) ? g_Images[in_iImageNumber].Found[j] : 0;
}

//------------------------------------------------ video
CB_EXPORT int cbGetFrameCount(const char* in_sPathToVideo)
{
	try
	{
		cv::VideoCapture Video(cbLocalPath(in_sPathToVideo));
		if(!Video.isOpened())
			return 0;
		double dCount = Video.get(cv::CAP_PROP_FRAME_COUNT);
		return (dCount > 0 && dCount < 1e9) ? (int)dCount : 0;
	}
	catch(const std::exception&)
	{
		return 0;
	}
}

// Appends every in_iStepLength-th frame as an image held in memory.
CB_EXPORT int cbLoadVideo(const char* in_sPathToVideo, int in_iStepLength)
{
	try
	{
		cv::VideoCapture Video(cbLocalPath(in_sPathToVideo));
		if(!Video.isOpened())
			return 0;
		int iStep = std::max(1, in_iStepLength);
		int iLoaded = 0;
		cv::Mat Frame;
		for(int iFrame = 0; Video.read(Frame); iFrame++)
		{
			if(iFrame % iStep != 0 || Frame.empty())
				continue;
			cbImage Image = cbNewImage(in_sPathToVideo, Frame.size());
			Image.Frame = Frame.clone();
			g_Images.push_back(Image);
			iLoaded++;
		}
		return iLoaded;
	}
	catch(const std::exception&)
	{
		return 0;
	}
}

static bool cbEncodeFrame(int in_iImageIndex, std::vector<uchar>& out_Bmp)
{
	if(!cbValidImage(in_iImageIndex) || g_Images[in_iImageIndex].Frame.empty())
		return false;
	return cv::imencode(".bmp", g_Images[in_iImageIndex].Frame, out_Bmp);
}

// Size in bytes of a frame as a BMP file; the frames of one video have one size.
CB_EXPORT int cbGetFrameSize()
{
	try
	{
		for(size_t i = 0; i < g_Images.size(); i++)
		{
			std::vector<uchar> Bmp;
			if(cbEncodeFrame((int)i, Bmp))
				return (int)Bmp.size();
		}
	}
	catch(const std::exception&)
	{
	}
	return 0;
}

CB_EXPORT int cbGetFrame(int in_iFrameIndex, unsigned char* out_Buffer)
{
	try
	{
		std::vector<uchar> Bmp;
		if(!out_Buffer || !cbEncodeFrame(in_iFrameIndex, Bmp))
			return 0;
		std::memcpy(out_Buffer, Bmp.data(), Bmp.size());
		return (int)Bmp.size();
	}
	catch(const std::exception&)
	{
		return 0;
	}
}

//------------------------------------------------ board templates
static bool cbValidBoardSize(int in_iWidth, int in_iHeight)
{
	return in_iWidth >= 2 && in_iHeight >= 2 && (in_iWidth % 2) != (in_iHeight % 2);
}

CB_EXPORT int cbSetBoardSize(int in_iTemplCount, int* in_iWidth, int* in_iHeight)
{
	if(in_iTemplCount < 0)
		return 0;
	for(int j = 0; j < in_iTemplCount; j++)
		if(!cbValidBoardSize(in_iWidth[j], in_iHeight[j]))
			return 0;

	size_t nBoards = (size_t)in_iTemplCount;
	for(cbImage& Image : g_Images)
	{
		Image.Found.resize(nBoards, 0);
		Image.Corners.resize(nBoards);
		for(size_t j = 0; j < std::min(nBoards, g_BoardWidth.size()); j++)
		{
			if(g_BoardWidth[j] != in_iWidth[j] || g_BoardHeight[j] != in_iHeight[j])
			{
				Image.Found[j] = 0;
				Image.Corners[j].clear();
			}
		}
	}
	g_BoardWidth.assign(in_iWidth, in_iWidth + nBoards);
	g_BoardHeight.assign(in_iHeight, in_iHeight + nBoards);
	g_FieldSize.resize(nBoards, 1.0);	// square sizes of the boards that stay are kept
	return 1;
}

CB_EXPORT int cbSetFieldSize(int in_iTemplCount, double* in_dFieldSize)
{
	if(in_iTemplCount < 0)
		return 0;
	for(int j = 0; j < in_iTemplCount; j++)
		if(!(in_dFieldSize[j] > 0))
			return 0;
	g_FieldSize.assign(in_dFieldSize, in_dFieldSize + in_iTemplCount);
	return 1;
}

CB_EXPORT int cbGetBoardCount()
{
	return (int)g_BoardWidth.size();
}

CB_EXPORT int cbGetBoardWidth(int in_iTemplateNumber)
{
	return cbValidBoard(in_iTemplateNumber) ? g_BoardWidth[in_iTemplateNumber] : 0;
}

CB_EXPORT int cbGetBoardHeight(int in_iTemplateNumber)
{
	return cbValidBoard(in_iTemplateNumber) ? g_BoardHeight[in_iTemplateNumber] : 0;
}

CB_EXPORT double cbGetFieldSize(int in_iTemplateNumber)
{
	if(in_iTemplateNumber < 0 || in_iTemplateNumber >= (int)g_FieldSize.size())
		return 0.0;
	return g_FieldSize[in_iTemplateNumber];
}

//------------------------------------------------ detection
// Looks for every template in image in_iImageIndex; out_bResult[j] = 1 where board j was found.
CB_EXPORT int cbObjectDetect(int in_iImageIndex, int in_iMethod, int in_iResize, int* out_bResult)
{
	size_t nBoards = g_BoardWidth.size();
	std::fill(out_bResult, out_bResult + nBoards, 0);
	if(!cbValidImage(in_iImageIndex))
		return 0;
	cbImage& Image = g_Images[in_iImageIndex];
	Image.Found.assign(nBoards, 0);
	Image.Corners.assign(nBoards, std::vector<cv::Point2f>());
	try
	{
		cv::Mat Grey = cbGreyImage(Image);
		if(Grey.empty())
			return 0;
		int iAnyFound = 0;
		// Larger templates first; a board found is painted out, so that a smaller template is not
		// found inside it.
		std::vector<size_t> Order(nBoards);
		for(size_t j = 0; j < nBoards; j++)
			Order[j] = j;
		std::stable_sort(Order.begin(), Order.end(), [](size_t a, size_t b)
			{ return g_BoardWidth[a] * g_BoardHeight[a] > g_BoardWidth[b] * g_BoardHeight[b]; });
		for(size_t j : Order)
		{
			// W x H squares: W-1 corners per row, H-1 rows
			cv::Size Pattern(g_BoardWidth[j] - 1, g_BoardHeight[j] - 1);
			std::vector<cv::Point2f> Corners;
			if(cbDetectBoard(Grey, Pattern, in_iMethod, in_iResize, Corners))
			{
				Image.Found[j] = 1;
				Image.Corners[j] = Corners;
				out_bResult[j] = 1;
				iAnyFound = 1;
				std::vector<cv::Point> Hull;
				cv::convexHull(std::vector<cv::Point>(Corners.begin(), Corners.end()), Hull);
				cv::fillConvexPoly(Grey, Hull, cv::Scalar(128));
			}
		}
		return iAnyFound;
	}
	catch(const std::exception&)
	{
		return 0;
	}
}

// For board in_iBoardNumber and each image in_ImagesID[k]: its corners packed image after image
// with the stride (W-1)*(H-1), zeros where the board was not found.
CB_EXPORT int cbGetDetectionInfo(int in_iImageCount, int in_iBoardNumber, int* in_ImagesID, int* out_PointCounts,
								 int* out_iImageWidth, int* out_iImageHeight, double* out_PointsX, double* out_PointsY,
								 int* out_DetectedMask)
{
	if(!cbValidBoard(in_iBoardNumber))
		return 0;
	for(int k = 0; k < in_iImageCount; k++)
		if(!cbValidImage(in_ImagesID[k]))
			return 0;

	int iPoints = (g_BoardWidth[in_iBoardNumber] - 1) * (g_BoardHeight[in_iBoardNumber] - 1);
	for(int k = 0; k < in_iImageCount; k++)
	{
		const cbImage& Image = g_Images[in_ImagesID[k]];
		const std::vector<cv::Point2f>& Corners = Image.Corners[in_iBoardNumber];
		bool bFound = Image.Found[in_iBoardNumber] == 1 && (int)Corners.size() == iPoints;
		out_PointCounts[k] = iPoints;
		for(int p = 0; p < iPoints; p++)
		{
			out_PointsX[k * iPoints + p] = bFound ? Corners[p].x : 0.0;
			out_PointsY[k * iPoints + p] = bFound ? Corners[p].y : 0.0;
		}
		if(out_DetectedMask)
			out_DetectedMask[k] = bFound ? 1 : 0;
		out_iImageWidth[0] = Image.ImSize.width;
		out_iImageHeight[0] = Image.ImSize.height;
	}
	return 1;
}

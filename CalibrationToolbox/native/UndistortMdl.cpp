// UndistortMdl: removes the lens distortion of image files with a stored calibration.
#include <algorithm>
#include <string>
#include <opencv2/core.hpp>
#include <opencv2/imgcodecs.hpp>
#include <opencv2/calib3d.hpp>

#define CB_EXPORT extern "C" __attribute__((visibility("default")))

static cv::Mat g_CameraMatrix = cv::Mat::eye(3, 3, CV_64F);
static cv::Mat g_Distortion = cv::Mat::zeros(1, 4, CV_64F);

// Paths arrive as the C# builds them, with backslashes.
static std::string cbLocalPath(const char* in_cPath)
{
	std::string sPath = in_cPath ? in_cPath : "";
	std::replace(sPath.begin(), sPath.end(), '\\', '/');
	return sPath;
}

CB_EXPORT void cbSetUndistortInfo(double* in_dF1, double* in_dF2, double* in_dPrincipalX,
								  double* in_dPrincipalY, double* in_Dist)
{
	g_CameraMatrix = (cv::Mat_<double>(3, 3) << in_dF1[0], 0, in_dPrincipalX[0],
											   0, in_dF2[0], in_dPrincipalY[0],
											   0, 0, 1);
	g_Distortion = (cv::Mat_<double>(1, 4) << in_Dist[0], in_Dist[1], in_Dist[2], in_Dist[3]);
}

CB_EXPORT int cbUndistort(const char* in_sSourceFile, const char* in_sDestFile)
{
	try
	{
		cv::Mat Source = cv::imread(cbLocalPath(in_sSourceFile), cv::IMREAD_UNCHANGED);
		if(Source.empty())
			return 0;
		cv::Mat Dest;
		cv::undistort(Source, Dest, g_CameraMatrix, g_Distortion);
		return cv::imwrite(cbLocalPath(in_sDestFile), Dest) ? 1 : 0;
	}
	catch(const cv::Exception&)
	{
		return 0;
	}
}

// CalibrationSolverMdl: calibrates the camera from the detected boards and keeps the last result.
#include <algorithm>
#include <cmath>
#include <vector>
#include <cstdio>
#include <opencv2/core.hpp>
#include <opencv2/calib3d.hpp>

#define CB_EXPORT extern "C" __attribute__((visibility("default")))

// Calibration types as sent by GetCbTypeIndex.
enum { CB_NATIVE = 0, CB_MODIFIED = 1, CB_NEW = 2 };

// One board found in an image: its points are pts[first .. first+count) of the image, and
// rvec/tvec carry that board's own frame (z = 0 plane) into the camera frame.
struct cbSegment
{
	int board, first, count;
	cv::Vec3d rvec, tvec;
	double errX, errY;
};

struct cbImage
{
	std::vector<cbSegment> segs;
	std::vector<cv::Point2f> pts;		// detected corners, in the order they came in
	std::vector<cv::Point2f> reproj;	// reprojected corners, same order
	bool posed = false;
	cv::Vec3d rvec, tvec;				// pose of the base board's frame (or of the first found board)
};

// The views of the final optimisation: one object point set and its pose each.
struct cbViews
{
	std::vector<std::vector<cv::Point3f>> obj;
	std::vector<std::vector<cv::Point2f>> img;
	std::vector<cv::Mat> rvecs, tvecs;
};

struct cbResult
{
	int status = 0;
	int base = 0;
	cv::Matx33d K = cv::Matx33d::eye();
	cv::Vec4d dist = cv::Vec4d::all(0);
	cv::Matx<double, 8, 8> cov = cv::Matx<double, 8, 8>::zeros();
	double errX = 0, errY = 0;
	std::vector<cbImage> images;
	bool hasTransitions = false;
	std::vector<cv::Vec3d> transT, transW;	// per board, relative to the base template
};

static cbResult g_Result;

static std::vector<cv::Point3f> cbBoardPoints(int in_iWidth, int in_iHeight, double in_dSize)
{
	std::vector<cv::Point3f> Points;
	for(int row = 0; row < in_iHeight - 1; row++)
		for(int col = 0; col < in_iWidth - 1; col++)
			Points.emplace_back(float(col * in_dSize), float(row * in_dSize), 0.f);
	return Points;
}

static cv::Matx44d cbToMatrix(const cv::Vec3d& in_rvec, const cv::Vec3d& in_tvec)
{
	cv::Matx33d R;
	cv::Rodrigues(in_rvec, R);
	return cv::Matx44d(R(0, 0), R(0, 1), R(0, 2), in_tvec[0],
					   R(1, 0), R(1, 1), R(1, 2), in_tvec[1],
					   R(2, 0), R(2, 1), R(2, 2), in_tvec[2],
					   0, 0, 0, 1);
}

static void cbFromMatrix(const cv::Matx44d& in_M, cv::Vec3d& out_rvec, cv::Vec3d& out_tvec)
{
	cv::Matx33d R = in_M.get_minor<3, 3>(0, 0);
	cv::Rodrigues(R, out_rvec);
	out_tvec = cv::Vec3d(in_M(0, 3), in_M(1, 3), in_M(2, 3));
}

static cv::Matx44d cbInverse(const cv::Matx44d& in_M)
{
	cv::Matx33d Rt = in_M.get_minor<3, 3>(0, 0).t();
	cv::Vec3d t = -(Rt * cv::Vec3d(in_M(0, 3), in_M(1, 3), in_M(2, 3)));
	return cv::Matx44d(Rt(0, 0), Rt(0, 1), Rt(0, 2), t[0],
					   Rt(1, 0), Rt(1, 1), Rt(1, 2), t[1],
					   Rt(2, 0), Rt(2, 1), Rt(2, 2), t[2],
					   0, 0, 0, 1);
}

// Mean of rigid motions: translations averaged, the summed rotation projected back onto SO(3).
static cv::Matx44d cbAverage(const std::vector<cv::Matx44d>& in_Motions)
{
	cv::Matx33d Rsum = cv::Matx33d::zeros();
	cv::Vec3d tsum(0, 0, 0);
	for(const cv::Matx44d& M : in_Motions)
	{
		Rsum += M.get_minor<3, 3>(0, 0);
		tsum += cv::Vec3d(M(0, 3), M(1, 3), M(2, 3));
	}
	cv::Mat w, u, vt;
	cv::SVD::compute(cv::Mat(Rsum), w, u, vt);
	if(cv::determinant(u * vt) < 0)
	{
		cv::Mat Last = u.col(2);
		Last *= -1;
	}
	cv::Matx33d R(cv::Mat(u * vt));
	tsum *= 1.0 / in_Motions.size();
	return cv::Matx44d(R(0, 0), R(0, 1), R(0, 2), tsum[0],
					   R(1, 0), R(1, 1), R(1, 2), tsum[1],
					   R(2, 0), R(2, 1), R(2, 2), tsum[2],
					   0, 0, 0, 1);
}

// Sample standard deviation.
static double cbStdDev(const std::vector<double>& in_Values)
{
	if(in_Values.size() < 2)
		return 0;
	double mean = 0, sum = 0;
	for(double v : in_Values)
		mean += v;
	mean /= in_Values.size();
	for(double v : in_Values)
		sum += (v - mean) * (v - mean);
	return std::sqrt(sum / (in_Values.size() - 1));
}

// Pixel errors and the covariance of fx, fy, cx, cy, k1, k2, p1, p2 from the Jacobian of
// projectPoints: the extrinsics of each view are eliminated from the normal matrix J^T J
// (Schur complement), which gives the intrinsic block of (J^T J)^-1; it is scaled by the
// residual variance sigma^2 = sum r^2 / (residuals - parameters).
static bool cbStatistics(const cbViews& in_Views, cbResult& io_Res)
{
	cv::Mat Dist(io_Res.dist), K(io_Res.K);
	cv::Mat S = cv::Mat::zeros(8, 8, CV_64F);
	std::vector<double> ResX, ResY;
	double sse = 0;
	for(size_t v = 0; v < in_Views.obj.size(); v++)
	{
		std::vector<cv::Point2d> Proj;
		cv::Mat J;
		cv::projectPoints(in_Views.obj[v], in_Views.rvecs[v], in_Views.tvecs[v], K, Dist, Proj, J);
		for(size_t k = 0; k < Proj.size(); k++)
		{
			ResX.push_back(in_Views.img[v][k].x - Proj[k].x);
			ResY.push_back(in_Views.img[v][k].y - Proj[k].y);
			sse += ResX.back() * ResX.back() + ResY.back() * ResY.back();
		}
		cv::Mat Je = J.colRange(0, 6), Ji = J.colRange(6, 14);
		cv::Mat W = Ji.t() * Je;
		S += Ji.t() * Ji - W * (Je.t() * Je).inv(cv::DECOMP_SVD) * W.t();
	}
	int dof = int(2 * ResX.size()) - 8 - 6 * int(in_Views.obj.size());
	if(dof <= 0)
		return false;
	cv::Mat Cov = S.inv(cv::DECOMP_SVD) * (sse / dof);
	Cov = (Cov + Cov.t()) * 0.5;
	io_Res.cov = cv::Matx<double, 8, 8>(Cov);
	io_Res.errX = cbStdDev(ResX);
	io_Res.errY = cbStdDev(ResY);
	return cv::checkRange(Cov);
}

// Type 2: every board other than the base gets one fixed motion into the base frame, averaged
// over the images where it is seen together with a board already placed (the base first).
// Returns, per board, whether it could be placed.
static std::vector<bool> cbTransitions(const cbResult& in_Res, int in_iBoards, std::vector<cv::Matx44d>& out_M)
{
	std::vector<bool> Linked(in_iBoards, false);
	out_M.assign(in_iBoards, cv::Matx44d::eye());
	Linked[in_Res.base] = true;
	for(bool bGrown = true; bGrown; )
	{
		bGrown = false;
		for(int b = 0; b < in_iBoards; b++)
		{
			for(int a = 0; a < in_iBoards && !Linked[b]; a++)
			{
				if(!Linked[a])
					continue;
				std::vector<cv::Matx44d> Motions;	// board b frame -> base frame, one per image
				for(const cbImage& Im : in_Res.images)
				{
					const cbSegment *pA = nullptr, *pB = nullptr;
					for(const cbSegment& s : Im.segs)
					{
						if(s.board == a) pA = &s;
						if(s.board == b) pB = &s;
					}
					if(pA && pB)
						Motions.push_back(out_M[a] * cbInverse(cbToMatrix(pA->rvec, pA->tvec)) * cbToMatrix(pB->rvec, pB->tvec));
				}
				if(!Motions.empty())
				{
					out_M[b] = cbAverage(Motions);
					Linked[b] = bGrown = true;
				}
			}
		}
	}
	return Linked;
}

static bool cbSolve(int in_iBoards, const int* in_iWidth, const int* in_iHeight, const double* in_dSize,
					int in_iImages, const int* in_iMask, cv::Size in_ImageSize,
					const double* in_dX, const double* in_dY, int in_iType, cbResult& out_Res)
{
	std::vector<std::vector<cv::Point3f>> Boards(in_iBoards);
	for(int j = 0; j < in_iBoards; j++)
	{
		if(in_iWidth[j] < 3 || in_iHeight[j] < 3 || in_dSize[j] <= 0)
			return false;
		Boards[j] = cbBoardPoints(in_iWidth[j], in_iHeight[j], in_dSize[j]);
	}

	// Unpack the points: image after image, the found boards in board order.
	std::vector<int> FoundCount(in_iBoards, 0);
	int iUsedImages = 0;
	size_t offset = 0;
	out_Res.images.assign(in_iImages, cbImage());
	for(int i = 0; i < in_iImages; i++)
	{
		cbImage& Im = out_Res.images[i];
		for(int j = 0; j < in_iBoards; j++)
		{
			if(in_iMask[i * in_iBoards + j] != 1)
				continue;
			int n = int(Boards[j].size());
			Im.segs.push_back({j, int(Im.pts.size()), n, {}, {}, 0, 0});
			for(int k = 0; k < n; k++, offset++)
				Im.pts.emplace_back(float(in_dX[offset]), float(in_dY[offset]));
			FoundCount[j]++;
		}
		iUsedImages += Im.segs.empty() ? 0 : 1;
	}
	if(iUsedImages < 2)
		return false;
	out_Res.base = int(std::max_element(FoundCount.begin(), FoundCount.end()) - FoundCount.begin());

	// Every found board is a view of its own in the first calibration.
	cbViews Views;
	for(const cbImage& Im : out_Res.images)
		for(const cbSegment& s : Im.segs)
		{
			Views.obj.push_back(Boards[s.board]);
			Views.img.emplace_back(Im.pts.begin() + s.first, Im.pts.begin() + s.first + s.count);
		}
	const int flags = cv::CALIB_FIX_K3;
	cv::Mat K, D, StdIn, StdEx, PerView;
	if(in_iType == CB_NATIVE)
		cv::calibrateCamera(Views.obj, Views.img, in_ImageSize, K, D, Views.rvecs, Views.tvecs, flags);
	else
		cv::calibrateCamera(Views.obj, Views.img, in_ImageSize, K, D, Views.rvecs, Views.tvecs,
							StdIn, StdEx, PerView, flags);
	size_t v = 0;
	for(cbImage& Im : out_Res.images)
		for(cbSegment& s : Im.segs)
		{
			s.rvec = cv::Vec3d(Views.rvecs[v]);
			s.tvec = cv::Vec3d(Views.tvecs[v++]);
		}

	std::vector<cv::Matx44d> M;
	std::vector<bool> Linked;
	if(in_iType == CB_NEW)
		Linked = cbTransitions(out_Res, in_iBoards, M);
	if(std::count(Linked.begin(), Linked.end(), true) >= 2)
	{
		// One rigid object per image: the placed boards' points in the base frame, one pose.
		cbViews Rig;
		std::vector<int> RigImage;
		for(int i = 0; i < in_iImages; i++)
		{
			std::vector<cv::Point3f> Obj;
			std::vector<cv::Point2f> Img;
			for(const cbSegment& s : out_Res.images[i].segs)
			{
				if(!Linked[s.board])
					continue;
				for(int k = 0; k < s.count; k++)
				{
					const cv::Point3f& P = Boards[s.board][k];
					cv::Vec4d Q = M[s.board] * cv::Vec4d(P.x, P.y, P.z, 1);
					Obj.emplace_back(float(Q[0]), float(Q[1]), float(Q[2]));
					Img.push_back(out_Res.images[i].pts[s.first + k]);
				}
			}
			if(Obj.empty())
				continue;
			Rig.obj.push_back(Obj);
			Rig.img.push_back(Img);
			RigImage.push_back(i);
		}
		if(Rig.obj.size() < 2)
			return false;
		cv::calibrateCamera(Rig.obj, Rig.img, in_ImageSize, K, D, Rig.rvecs, Rig.tvecs,
							StdIn, StdEx, PerView, flags | cv::CALIB_USE_INTRINSIC_GUESS);
		for(size_t r = 0; r < RigImage.size(); r++)
		{
			cbImage& Im = out_Res.images[RigImage[r]];
			Im.rvec = cv::Vec3d(Rig.rvecs[r]);
			Im.tvec = cv::Vec3d(Rig.tvecs[r]);
			Im.posed = true;
			cv::Matx44d P = cbToMatrix(Im.rvec, Im.tvec);
			for(cbSegment& s : Im.segs)
				if(Linked[s.board])
					cbFromMatrix(P * M[s.board], s.rvec, s.tvec);
		}
		// A board never seen with a placed one keeps its own pose, refined with the final camera.
		for(cbImage& Im : out_Res.images)
			for(cbSegment& s : Im.segs)
				if(!Linked[s.board])
				{
					std::vector<cv::Point2f> Img(Im.pts.begin() + s.first, Im.pts.begin() + s.first + s.count);
					cv::solvePnP(Boards[s.board], Img, K, D, s.rvec, s.tvec, true);
				}
		out_Res.hasTransitions = true;
		out_Res.transT.assign(in_iBoards, cv::Vec3d(0, 0, 0));
		out_Res.transW.assign(in_iBoards, cv::Vec3d(0, 0, 0));
		for(int j = 0; j < in_iBoards; j++)
			if(Linked[j] && j != out_Res.base)
				cbFromMatrix(M[j], out_Res.transW[j], out_Res.transT[j]);
		Views = Rig;
	}

	if(!cv::checkRange(K) || !cv::checkRange(D) || K.at<double>(0, 0) <= 0 || K.at<double>(1, 1) <= 0)
		return false;
	out_Res.K = cv::Matx33d(K);
	out_Res.dist = cv::Vec4d(D.at<double>(0), D.at<double>(1), D.at<double>(2), D.at<double>(3));

	// Per image: the pose of its base board (or first found board) unless the rig gave one,
	// the reprojected corners and one error pair per found board.
	for(cbImage& Im : out_Res.images)
	{
		if(Im.segs.empty())
			continue;
		if(!Im.posed)
		{
			const cbSegment* pRef = &Im.segs[0];
			for(const cbSegment& s : Im.segs)
				if(s.board == out_Res.base)
					pRef = &s;
			Im.rvec = pRef->rvec;
			Im.tvec = pRef->tvec;
			Im.posed = true;
		}
		Im.reproj.resize(Im.pts.size());
		for(cbSegment& s : Im.segs)
		{
			std::vector<cv::Point2f> Proj;
			cv::projectPoints(Boards[s.board], s.rvec, s.tvec, K, cv::Mat(out_Res.dist), Proj);
			std::vector<double> ResX, ResY;
			for(int k = 0; k < s.count; k++)
			{
				Im.reproj[s.first + k] = Proj[k];
				ResX.push_back(Im.pts[s.first + k].x - Proj[k].x);
				ResY.push_back(Im.pts[s.first + k].y - Proj[k].y);
			}
			s.errX = cbStdDev(ResX);
			s.errY = cbStdDev(ResY);
		}
	}
	return cbStatistics(Views, out_Res);
}

CB_EXPORT int cbCalibrate(int in_iBoardCount, int* in_iBoardWidth, int* in_iBoardHeight, double* in_dFieldSize,
						  int in_iImageCount, int* in_PointCounts, int* in_iDetectedMask,
						  int in_iImageWidth, int in_iImageHeight, double* in_ImagePointsX, double* in_ImagePointsY,
						  int in_iCalibType)
{
	// The point counts are not needed: a found board always brings its (W-1)*(H-1) corners.
	(void)in_PointCounts;
	g_Result = cbResult();
	if(in_iBoardCount <= 0 || in_iImageCount < 2 || in_iCalibType < CB_NATIVE || in_iCalibType > CB_NEW
		|| !in_iBoardWidth || !in_iBoardHeight || !in_dFieldSize || !in_iDetectedMask
		|| !in_ImagePointsX || !in_ImagePointsY || in_iImageWidth <= 0 || in_iImageHeight <= 0)
		return 0;
	try
	{
		cbResult Res;
		if(!cbSolve(in_iBoardCount, in_iBoardWidth, in_iBoardHeight, in_dFieldSize, in_iImageCount,
					in_iDetectedMask, cv::Size(in_iImageWidth, in_iImageHeight),
					in_ImagePointsX, in_ImagePointsY, in_iCalibType, Res))
			return 0;
		Res.status = 1;
		g_Result = Res;
		return 1;
	}
	catch(const cv::Exception& e)
	{
		fprintf(stderr, "DEBUG %s\n", e.what());
		return 0;
	}
}

CB_EXPORT int cbGetCalibrationStatus()
{
	return g_Result.status;
}

CB_EXPORT int cbGetBaseTemplate()
{
	return g_Result.base;
}

CB_EXPORT int cbGetIntrinsicPars(double* out_dF1, double* out_dF2, double* out_dPrincipalX, double* out_dPrincipalY)
{
	if(!g_Result.status)
		return 0;
	out_dF1[0] = g_Result.K(0, 0);
	out_dF2[0] = g_Result.K(1, 1);
	out_dPrincipalX[0] = g_Result.K(0, 2);
	out_dPrincipalY[0] = g_Result.K(1, 2);
	return 1;
}

// Standard errors are the square roots of the covariance diagonal, in the order
// fx, fy, cx, cy, k1, k2, p1, p2.
CB_EXPORT void cbGetCameraPars(double* out_dF1, double* out_dF2, double* out_dPrincipalX,
							   double* out_dPrincipalY, double* out_Dist, double* out_AllParsErrors)
{
	const cv::Matx33d& K = g_Result.K;
	out_dF1[0] = g_Result.status ? K(0, 0) : 0;
	out_dF2[0] = g_Result.status ? K(1, 1) : 0;
	out_dPrincipalX[0] = g_Result.status ? K(0, 2) : 0;
	out_dPrincipalY[0] = g_Result.status ? K(1, 2) : 0;
	for(int k = 0; k < 4; k++)
		out_Dist[k] = g_Result.dist[k];
	for(int k = 0; k < 8; k++)
		out_AllParsErrors[k] = std::sqrt(std::max(0.0, g_Result.cov(k, k)));
}

CB_EXPORT void cbGetDistortion(double* out_Dist, double* out_DistErr)
{
	for(int k = 0; k < 4; k++)
	{
		out_Dist[k] = g_Result.dist[k];
		out_DistErr[k] = std::sqrt(std::max(0.0, g_Result.cov(4 + k, 4 + k)));
	}
}

CB_EXPORT void cbGetAllImagesError(double* out_dPixX, double* out_dPixY)
{
	out_dPixX[0] = g_Result.errX;
	out_dPixY[0] = g_Result.errY;
}

// One error pair per board found in the image; -1 in the first slot when there is no result.
// An image without found boards gets an empty array from the caller, so nothing is written.
CB_EXPORT void cbGetImageErrors(int ImageId, double* out_dPixX, double* out_dPixY)
{
	if(!g_Result.status || ImageId < 0 || ImageId >= int(g_Result.images.size()))
	{
		out_dPixX[0] = out_dPixY[0] = -1;
		return;
	}
	const std::vector<cbSegment>& Segs = g_Result.images[ImageId].segs;
	for(size_t k = 0; k < Segs.size(); k++)
	{
		out_dPixX[k] = Segs[k].errX;
		out_dPixY[k] = Segs[k].errY;
	}
}

CB_EXPORT int cbGetReprojectionPoints(int in_iImageId, double* out_dRepX, double* out_dRepY)
{
	if(!g_Result.status || in_iImageId < 0 || in_iImageId >= int(g_Result.images.size()))
		return 0;
	const std::vector<cv::Point2f>& Reproj = g_Result.images[in_iImageId].reproj;
	for(size_t k = 0; k < Reproj.size(); k++)
	{
		out_dRepX[k] = Reproj[k].x;
		out_dRepY[k] = Reproj[k].y;
	}
	return 1;
}

// Translation and Rodrigues vector per calibrated image (zeros for an image without boards).
CB_EXPORT int cbGetExtrinsicPars(double* out_dTransVect, double* out_dRotationVect)
{
	if(!g_Result.status)
		return 0;
	for(size_t i = 0; i < g_Result.images.size(); i++)
		for(int k = 0; k < 3; k++)
		{
			out_dTransVect[3 * i + k] = g_Result.images[i].posed ? g_Result.images[i].tvec[k] : 0;
			out_dRotationVect[3 * i + k] = g_Result.images[i].posed ? g_Result.images[i].rvec[k] : 0;
		}
	return 1;
}

// Rotation matrix (row-major), translation and the inverse of [R T; 0 0 0 1] (row-major).
CB_EXPORT int cbGetExtrinsicImagePars(int in_iImageId, double* out_TransVect, double* out_RotationMatrix,
									  double* out_InverseExtrinsicMat)
{
	if(!g_Result.status || in_iImageId < 0 || in_iImageId >= int(g_Result.images.size())
		|| !g_Result.images[in_iImageId].posed)
		return 0;
	try
	{
		const cbImage& Im = g_Result.images[in_iImageId];
		cv::Matx44d M = cbToMatrix(Im.rvec, Im.tvec), Inv = cbInverse(M);
		for(int r = 0; r < 3; r++)
		{
			out_TransVect[r] = M(r, 3);
			for(int c = 0; c < 3; c++)
				out_RotationMatrix[3 * r + c] = M(r, c);
		}
		for(int k = 0; k < 16; k++)
			out_InverseExtrinsicMat[k] = Inv.val[k];
		return 1;
	}
	catch(const cv::Exception&)
	{
		return 0;
	}
}

CB_EXPORT int cbGetCovariationSize(int* out_iCovMatrixSize)
{
	out_iCovMatrixSize[0] = g_Result.status ? 8 : 0;
	return g_Result.status;
}

CB_EXPORT int cbGetCovariationMatrix(double* out_iCovMatrix)
{
	if(!g_Result.status)
		return 0;
	for(int k = 0; k < 64; k++)
		out_iCovMatrix[k] = g_Result.cov.val[k];
	return 1;
}

// Per board, translation and Rodrigues vector of its fixed motion into the base template's
// frame (zeros for the base); only after a type-2 calibration with two boards or more.
CB_EXPORT int cbGetTransitionPars(double* out_dTransVect, double* out_dRotVect)
{
	if(!g_Result.status || !g_Result.hasTransitions)
		return 0;
	for(size_t j = 0; j < g_Result.transT.size(); j++)
		for(int k = 0; k < 3; k++)
		{
			out_dTransVect[3 * j + k] = g_Result.transT[j][k];
			out_dRotVect[3 * j + k] = g_Result.transW[j][k];
		}
	return 1;
}

// World points of each found board in its own frame, packed image after image.
CB_EXPORT void cbGetWorldPoints(int* in_iBoardWidth, int* in_iBoardHeight, double* in_dFieldSize,
								int in_iImageCount, int in_iBoardCount, int* in_iDetectedMask,
								double* out_WorldPointsX, double* out_WorldPointsY)
{
	size_t offset = 0;
	for(int i = 0; i < in_iImageCount; i++)
		for(int j = 0; j < in_iBoardCount; j++)
		{
			if(in_iDetectedMask[i * in_iBoardCount + j] != 1)
				continue;
			for(int row = 0; row < in_iBoardHeight[j] - 1; row++)
				for(int col = 0; col < in_iBoardWidth[j] - 1; col++, offset++)
				{
					out_WorldPointsX[offset] = col * in_dFieldSize[j];
					out_WorldPointsY[offset] = row * in_dFieldSize[j];
				}
		}
}

// CalibrationSolverMdl: calibrates the camera from the detected boards and keeps the last result.
#include <algorithm>
#include <cmath>
#include <vector>
#include <opencv2/core.hpp>
#include <opencv2/core/affine.hpp>
#include <opencv2/calib3d.hpp>

#define CB_EXPORT extern "C" __attribute__((visibility("default")))

// Calibration types as sent by GetCbTypeIndex.
enum { CB_NATIVE = 0, CB_MODIFIED = 1, CB_NEW = 2 };

// One board found in an image: its corners are pts[first .. first+count) of the image.
struct cbSegment
{
	cbSegment(int in_iBoard, int in_iFirst, int in_iCount) : board(in_iBoard), first(in_iFirst), count(in_iCount) {}
	int board, first, count;
	int pose = -1, trans = -1;		// model pose and transition (-1: none) that place it
	cv::Affine3d own;				// its own pose from the first calibration
	double errX = 0, errY = 0;
};

struct cbImage
{
	std::vector<cbSegment> segs;
	std::vector<cv::Point2d> pts;		// detected corners, in the order they came in
	std::vector<cv::Point2d> reproj;	// reprojected corners, same order
	int pose = -1;						// model pose of its base board (or rig, or first found board)
	cv::Affine3d camera;				// that pose: base (or first found) board frame -> camera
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
	std::vector<cv::Vec6d> trans;		// per board rvec, tvec relative to the base template
};

static cbResult g_Result;

// The camera model as one parameter vector: fx fy cx cy k1 k2 p1 p2, then rvec tvec of every
// transition (board frame -> base frame), then rvec tvec of every pose (base or board frame ->
// camera). Every found board is one observation placed by a pose and maybe a transition.
struct cbModel
{
	std::vector<std::vector<cv::Point3d>> boards;
	std::vector<cbImage>* images = nullptr;
	int nTrans = 0, nPoses = 0, nRows = 0;
	int Global() const { return 8 + 6 * nTrans; }
};

static std::vector<cv::Point3d> cbBoardPoints(int in_iWidth, int in_iHeight, double in_dSize)
{
	std::vector<cv::Point3d> Points;
	for(int row = 0; row < in_iHeight - 1; row++)
		for(int col = 0; col < in_iWidth - 1; col++)
			Points.emplace_back(col * in_dSize, row * in_dSize, 0.0);
	return Points;
}

// Mean of rigid motions: translations averaged, the summed rotation projected back onto SO(3).
static cv::Affine3d cbAverage(const std::vector<cv::Affine3d>& in_Motions)
{
	cv::Matx33d Rsum = cv::Matx33d::zeros();
	cv::Vec3d tsum(0, 0, 0);
	for(const cv::Affine3d& M : in_Motions)
	{
		Rsum += M.rotation();
		tsum += M.translation() * (1.0 / in_Motions.size());
	}
	cv::Matx31d w;
	cv::Matx33d u, vt;
	cv::SVD::compute(Rsum, w, u, vt);
	if(cv::determinant(u * vt) < 0)
		u = u * cv::Matx33d::diag(cv::Vec3d(1, 1, -1));
	return cv::Affine3d(cv::Matx33d(u * vt), tsum);
}

static double cbStdDev(const std::vector<double>& in_Values)
{
	cv::Scalar Mean, Dev;
	cv::meanStdDev(in_Values, Mean, Dev);
	return Dev[0];
}

// Projects one observation with the parameters in_P; out_Jg gets the derivatives by the
// intrinsics and transitions (Global() columns), out_Jp those by its pose (6 columns).
static void cbProject(const cbModel& in_M, const cv::Mat& in_P, const cbSegment& in_S,
					  std::vector<cv::Point2d>& out_Proj, cv::Mat* out_Jg, cv::Mat* out_Jp)
{
	const double* p = in_P.ptr<double>();
	int g = in_M.Global(), iPose = g + 6 * in_S.pose;
	cv::Matx33d K(p[0], 0, p[2], 0, p[1], p[3], 0, 0, 1);
	cv::Mat r = in_P.rowRange(iPose, iPose + 3), t = in_P.rowRange(iPose + 3, iPose + 6);
	cv::Mat dByTrans, dByPose;	// 6x6 derivatives of the composed (rvec, tvec)
	if(in_S.trans >= 0)
	{
		int iTrans = 8 + 6 * in_S.trans;
		cv::Mat r3, t3, dr3dr1, dr3dt1, dr3dr2, dr3dt2, dt3dr1, dt3dt1, dt3dr2, dt3dt2;
		cv::composeRT(in_P.rowRange(iTrans, iTrans + 3), in_P.rowRange(iTrans + 3, iTrans + 6), r, t, r3, t3,
					  dr3dr1, dr3dt1, dr3dr2, dr3dt2, dt3dr1, dt3dt1, dt3dr2, dt3dt2);
		cv::Mat Top, Bottom;
		cv::hconcat(dr3dr1, dr3dt1, Top);
		cv::hconcat(dt3dr1, dt3dt1, Bottom);
		cv::vconcat(Top, Bottom, dByTrans);
		cv::hconcat(dr3dr2, dr3dt2, Top);
		cv::hconcat(dt3dr2, dt3dt2, Bottom);
		cv::vconcat(Top, Bottom, dByPose);
		r = r3;
		t = t3;
	}
	cv::Mat J;
	cv::projectPoints(in_M.boards[in_S.board], r, t, K, in_P.rowRange(4, 8), out_Proj, J);
	if(out_Jg)
	{
		*out_Jg = cv::Mat::zeros(J.rows, g, CV_64F);
		J.colRange(6, 14).copyTo(out_Jg->colRange(0, 8));
		if(in_S.trans >= 0)
			out_Jg->colRange(8 + 6 * in_S.trans, 14 + 6 * in_S.trans) += J.colRange(0, 6) * dByTrans;
	}
	if(out_Jp)
		*out_Jp = in_S.trans >= 0 ? cv::Mat(J.colRange(0, 6) * dByPose) : J.colRange(0, 6).clone();
}

// Reprojection errors and Jacobian of the whole model, for the joint refinement of type 2.
struct cbModelCallback : public cv::LMSolver::Callback
{
	const cbModel& M;
	explicit cbModelCallback(const cbModel& in_M) : M(in_M) {}
	bool compute(cv::InputArray in_P, cv::OutputArray out_Err, cv::OutputArray out_J) const override
	{
		cv::Mat P = in_P.getMat().reshape(1, int(in_P.total()));
		out_Err.create(M.nRows, 1, CV_64F);
		cv::Mat Err = out_Err.getMat(), J;
		if(out_J.needed())
		{
			out_J.create(M.nRows, P.rows, CV_64F);
			J = out_J.getMat();
			J.setTo(0);
		}
		int row = 0, g = M.Global();
		for(const cbImage& Im : *M.images)
			for(const cbSegment& s : Im.segs)
			{
				std::vector<cv::Point2d> Proj;
				cv::Mat Jg, Jp;
				cbProject(M, P, s, Proj, J.empty() ? nullptr : &Jg, J.empty() ? nullptr : &Jp);
				for(int k = 0; k < s.count; k++)
				{
					Err.at<double>(row + 2 * k) = Proj[k].x - Im.pts[s.first + k].x;
					Err.at<double>(row + 2 * k + 1) = Proj[k].y - Im.pts[s.first + k].y;
				}
				if(!J.empty())
				{
					Jg.copyTo(J(cv::Rect(0, row, g, Jg.rows)));
					Jp.copyTo(J(cv::Rect(g + 6 * s.pose, row, 6, Jp.rows)));
				}
				row += 2 * s.count;
			}
		return true;
	}
};

// Reprojected corners, pixel errors and the covariance of fx, fy, cx, cy, k1, k2, p1, p2 from
// the Jacobian: the poses are eliminated from the normal matrix J^T J (Schur complement),
// which leaves the intrinsic and transition block of (J^T J)^-1; it is scaled by the residual
// variance sigma^2 = sum r^2 / (residuals - parameters).
static bool cbStatistics(const cbModel& in_M, const cv::Mat& in_P, cbResult& io_Res)
{
	int g = in_M.Global();
	cv::Mat S = cv::Mat::zeros(g, g, CV_64F);
	std::vector<cv::Mat> W(in_M.nPoses), V(in_M.nPoses);
	for(int k = 0; k < in_M.nPoses; k++)
	{
		W[k] = cv::Mat::zeros(g, 6, CV_64F);
		V[k] = cv::Mat::zeros(6, 6, CV_64F);
	}
	std::vector<double> AllX, AllY;
	double sse = 0;
	for(cbImage& Im : io_Res.images)
	{
		Im.reproj.resize(Im.pts.size());
		for(cbSegment& s : Im.segs)
		{
			std::vector<cv::Point2d> Proj;
			cv::Mat Jg, Jp;
			cbProject(in_M, in_P, s, Proj, &Jg, &Jp);
			std::vector<double> ResX, ResY;
			for(int k = 0; k < s.count; k++)
			{
				Im.reproj[s.first + k] = Proj[k];
				ResX.push_back(Im.pts[s.first + k].x - Proj[k].x);
				ResY.push_back(Im.pts[s.first + k].y - Proj[k].y);
				sse += ResX.back() * ResX.back() + ResY.back() * ResY.back();
			}
			s.errX = cbStdDev(ResX);
			s.errY = cbStdDev(ResY);
			AllX.insert(AllX.end(), ResX.begin(), ResX.end());
			AllY.insert(AllY.end(), ResY.begin(), ResY.end());
			S += Jg.t() * Jg;
			W[s.pose] += Jg.t() * Jp;
			V[s.pose] += Jp.t() * Jp;
		}
	}
	for(int k = 0; k < in_M.nPoses; k++)
		S -= W[k] * V[k].inv(cv::DECOMP_SVD) * W[k].t();
	int dof = in_M.nRows - g - 6 * in_M.nPoses;
	if(dof <= 0)
		return false;
	cv::Mat Cov = S.inv(cv::DECOMP_SVD)(cv::Rect(0, 0, 8, 8)) * (sse / dof);
	Cov = (Cov + Cov.t()) * 0.5;
	io_Res.cov = cv::Matx<double, 8, 8>(Cov);
	io_Res.errX = cbStdDev(AllX);
	io_Res.errY = cbStdDev(AllY);
	return cv::checkRange(Cov);
}

// Type 2: every board other than the base gets one fixed motion into the base frame, averaged
// over the images where it is seen together with a board already placed (the base first).
// Returns, per board, whether it could be placed.
static std::vector<bool> cbTransitions(const cbResult& in_Res, int in_iBoards, std::vector<cv::Affine3d>& out_M)
{
	std::vector<bool> Linked(in_iBoards, false);
	out_M.assign(in_iBoards, cv::Affine3d::Identity());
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
				std::vector<cv::Affine3d> Motions;	// board b frame -> base frame, one per image
				for(const cbImage& Im : in_Res.images)
				{
					const cbSegment *pA = nullptr, *pB = nullptr;
					for(const cbSegment& s : Im.segs)
					{
						if(s.board == a) pA = &s;
						if(s.board == b) pB = &s;
					}
					if(pA && pB)
						Motions.push_back(out_M[a] * pA->own.inv() * pB->own);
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

// A motion in the parameter vector: rvec then tvec from in_iIndex on.
static void cbSetPose(cv::Mat& io_P, int in_iIndex, const cv::Affine3d& in_M)
{
	cv::Mat(in_M.rvec()).copyTo(io_P.rowRange(in_iIndex, in_iIndex + 3));
	cv::Mat(in_M.translation()).copyTo(io_P.rowRange(in_iIndex + 3, in_iIndex + 6));
}

static cv::Affine3d cbGetPose(const cv::Mat& in_P, int in_iIndex)
{
	return cv::Affine3d(cv::Vec3d(in_P.rowRange(in_iIndex, in_iIndex + 3)),
						cv::Vec3d(in_P.rowRange(in_iIndex + 3, in_iIndex + 6)));
}

static bool cbSolve(int in_iBoards, const int* in_iWidth, const int* in_iHeight, const double* in_dSize,
					int in_iImages, const int* in_iMask, cv::Size in_ImageSize,
					const double* in_dX, const double* in_dY, int in_iType, cbResult& out_Res)
{
	cbModel Model;
	Model.images = &out_Res.images;
	for(int j = 0; j < in_iBoards; j++)
	{
		if(in_iWidth[j] < 3 || in_iHeight[j] < 3 || in_dSize[j] <= 0)
			return false;
		Model.boards.push_back(cbBoardPoints(in_iWidth[j], in_iHeight[j], in_dSize[j]));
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
			int n = int(Model.boards[j].size());
			Im.segs.emplace_back(j, int(Im.pts.size()), n);
			for(int k = 0; k < n; k++, offset++)
				Im.pts.emplace_back(in_dX[offset], in_dY[offset]);
			FoundCount[j]++;
			Model.nRows += 2 * n;
		}
		iUsedImages += Im.segs.empty() ? 0 : 1;
	}
	if(iUsedImages < 2)
		return false;
	out_Res.base = int(std::max_element(FoundCount.begin(), FoundCount.end()) - FoundCount.begin());

	// First calibration: every found board is a view of its own.
	std::vector<std::vector<cv::Point3f>> Obj;
	std::vector<std::vector<cv::Point2f>> Img;
	for(const cbImage& Im : out_Res.images)
		for(const cbSegment& s : Im.segs)
		{
			Obj.emplace_back(Model.boards[s.board].begin(), Model.boards[s.board].end());
			Img.emplace_back(Im.pts.begin() + s.first, Im.pts.begin() + s.first + s.count);
		}
	// The standard errors of every type come from cbStatistics, so that they match the covariance
	// matrix (OpenCV 4.6 divides the residual variance of its own deviations by the point count
	// instead of the residual count).
	cv::Mat K, D;
	std::vector<cv::Mat> R, T;
	cv::calibrateCamera(Obj, Img, in_ImageSize, K, D, R, T, cv::CALIB_FIX_K3);
	if(!cv::checkRange(K) || !cv::checkRange(D))
		return false;
	size_t v = 0;
	for(cbImage& Im : out_Res.images)
		for(cbSegment& s : Im.segs)
		{
			s.own = cv::Affine3d(cv::Vec3d(R[v]), cv::Vec3d(T[v]));
			v++;
		}

	// Type 2 with boards seen together: the placed boards of an image share one pose in the
	// base frame, each with its transition; a board never seen with them keeps its own pose.
	std::vector<cv::Affine3d> M;
	std::vector<bool> Linked(in_iBoards, false);
	if(in_iType == CB_NEW && in_iBoards > 1)
		Linked = cbTransitions(out_Res, in_iBoards, M);
	bool bRig = std::count(Linked.begin(), Linked.end(), true) >= 2;
	if(!bRig)
		Linked.assign(in_iBoards, false);
	std::vector<int> TransIndex(in_iBoards, -1);
	for(int j = 0; j < in_iBoards; j++)
		if(Linked[j] && j != out_Res.base)
			TransIndex[j] = Model.nTrans++;
	for(cbImage& Im : out_Res.images)
	{
		int iRigPose = -1;
		for(cbSegment& s : Im.segs)
		{
			if(Linked[s.board] && iRigPose < 0)
				iRigPose = Model.nPoses++;
			s.pose = Linked[s.board] ? iRigPose : Model.nPoses++;
			s.trans = TransIndex[s.board];
			if(s.board == out_Res.base || Im.pose < 0)
				Im.pose = s.pose;
		}
		if(iRigPose >= 0)
			Im.pose = iRigPose;
	}

	// Parameter vector from the first calibration; a rig pose starts from its first board.
	int g = Model.Global();
	cv::Mat P = cv::Mat::zeros(g + 6 * Model.nPoses, 1, CV_64F);
	double Start[8] = {K.at<double>(0, 0), K.at<double>(1, 1), K.at<double>(0, 2), K.at<double>(1, 2),
					   D.at<double>(0), D.at<double>(1), D.at<double>(2), D.at<double>(3)};
	std::copy(Start, Start + 8, P.ptr<double>());
	for(int j = 0; j < in_iBoards; j++)
		if(TransIndex[j] >= 0)
			cbSetPose(P, 8 + 6 * TransIndex[j], M[j]);
	std::vector<bool> PoseSet(Model.nPoses, false);
	for(const cbImage& Im : out_Res.images)
		for(const cbSegment& s : Im.segs)
			if(!PoseSet[s.pose])
			{
				cbSetPose(P, g + 6 * s.pose, Linked[s.board] ? s.own * M[s.board].inv() : s.own);
				PoseSet[s.pose] = true;
			}

	// Only the rig needs the joint refinement; otherwise the first calibration is the result.
	if(bRig)
		cv::LMSolver::create(cv::makePtr<cbModelCallback>(Model), 100)->run(P);
	if(!cv::checkRange(P) || P.at<double>(0) <= 0 || P.at<double>(1) <= 0)
		return false;

	out_Res.K = cv::Matx33d(P.at<double>(0), 0, P.at<double>(2), 0, P.at<double>(1), P.at<double>(3), 0, 0, 1);
	out_Res.dist = cv::Vec4d(P.at<double>(4), P.at<double>(5), P.at<double>(6), P.at<double>(7));
	for(cbImage& Im : out_Res.images)
		if(Im.pose >= 0)
			Im.camera = cbGetPose(P, g + 6 * Im.pose);
	out_Res.hasTransitions = bRig;
	out_Res.trans.assign(in_iBoards, cv::Vec6d::all(0));
	for(int j = 0; j < in_iBoards; j++)
		if(TransIndex[j] >= 0)
			out_Res.trans[j] = cv::Vec6d(P.rowRange(8 + 6 * TransIndex[j], 14 + 6 * TransIndex[j]));
	return cbStatistics(Model, P, out_Res);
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
	catch(const std::exception&)	// cv::Exception, or out of memory
	{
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

CB_EXPORT void cbGetDistortion(double* out_Dist, double* out_DistErr)
{
	for(int k = 0; k < 4; k++)
	{
		out_Dist[k] = g_Result.dist[k];
		out_DistErr[k] = std::sqrt(std::max(0.0, g_Result.cov(4 + k, 4 + k)));
	}
}

// The standard errors are the square roots of the covariance diagonal, in the order
// fx, fy, cx, cy, k1, k2, p1, p2.
CB_EXPORT void cbGetCameraPars(double* out_dF1, double* out_dF2, double* out_dPrincipalX,
							   double* out_dPrincipalY, double* out_Dist, double* out_AllParsErrors)
{
	if(!cbGetIntrinsicPars(out_dF1, out_dF2, out_dPrincipalX, out_dPrincipalY))
		out_dF1[0] = out_dF2[0] = out_dPrincipalX[0] = out_dPrincipalY[0] = 0;
	for(int k = 0; k < 4; k++)
		out_AllParsErrors[k] = std::sqrt(std::max(0.0, g_Result.cov(k, k)));
	cbGetDistortion(out_Dist, out_AllParsErrors + 4);
}

CB_EXPORT void cbGetAllImagesError(double* out_dPixX, double* out_dPixY)
{
	out_dPixX[0] = g_Result.errX;
	out_dPixY[0] = g_Result.errY;
}

// One error pair per board found in the image; -1 in the first slot when there is no result.
// An image without found boards gets an empty array from the caller, so nothing is written.
CB_EXPORT void cbGetImageErrors(int in_iImageId, double* out_dPixX, double* out_dPixY)
{
	if(!g_Result.status || in_iImageId < 0 || in_iImageId >= int(g_Result.images.size()))
	{
		out_dPixX[0] = out_dPixY[0] = -1;
		return;
	}
	const std::vector<cbSegment>& Segs = g_Result.images[in_iImageId].segs;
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
	const std::vector<cv::Point2d>& Reproj = g_Result.images[in_iImageId].reproj;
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
	try
	{
		for(size_t i = 0; i < g_Result.images.size(); i++)
		{
			const cbImage& Im = g_Result.images[i];
			cv::Vec3d T = Im.camera.translation(), R = Im.camera.rvec();
			for(int k = 0; k < 3; k++)
			{
				out_dTransVect[3 * i + k] = Im.pose >= 0 ? T[k] : 0;
				out_dRotationVect[3 * i + k] = Im.pose >= 0 ? R[k] : 0;
			}
		}
		return 1;
	}
	catch(const cv::Exception&)
	{
		return 0;
	}
}

// Rotation matrix (row-major), translation and the inverse of [R T; 0 0 0 1] (row-major).
CB_EXPORT int cbGetExtrinsicImagePars(int in_iImageId, double* out_TransVect, double* out_RotationMatrix,
									  double* out_InverseExtrinsicMat)
{
	if(!g_Result.status || in_iImageId < 0 || in_iImageId >= int(g_Result.images.size())
		|| g_Result.images[in_iImageId].pose < 0)
		return 0;
	try
	{
		const cbImage& Im = g_Result.images[in_iImageId];
		cv::Matx44d M = Im.camera.matrix, Inv = Im.camera.inv().matrix;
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

CB_EXPORT int cbGetCovariationSize(int* out_dCovMatrixSize)
{
	out_dCovMatrixSize[0] = g_Result.status ? 8 : 0;
	return g_Result.status;
}

CB_EXPORT int cbGetCovariationMatrix(double* out_dCovMatrix)
{
	if(!g_Result.status)
		return 0;
	for(int k = 0; k < 64; k++)
		out_dCovMatrix[k] = g_Result.cov.val[k];
	return 1;
}

// Per board, translation and Rodrigues vector of its fixed motion into the base template's
// frame (zeros for the base); only after a type-2 calibration with two boards or more.
CB_EXPORT int cbGetTransitionPars(double* out_dTransVect, double* out_dRotVect)
{
	if(!g_Result.status || !g_Result.hasTransitions)
		return 0;
	for(size_t j = 0; j < g_Result.trans.size(); j++)
		for(int k = 0; k < 3; k++)
		{
			out_dRotVect[3 * j + k] = g_Result.trans[j][k];
			out_dTransVect[3 * j + k] = g_Result.trans[j][3 + k];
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
			for(const cv::Point3d& Point : cbBoardPoints(in_iBoardWidth[j], in_iBoardHeight[j], in_dFieldSize[j]))
			{
				out_WorldPointsX[offset] = Point.x;
				out_WorldPointsY[offset++] = Point.y;
			}
		}
}

using System;
using System.Data;
using System.Collections;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

namespace CalibrationToolbox
{
    /// <summary>
    /// This class contains the classes parameters, methods and fields,
    /// used for saving and loading of calibration projects (xml-files).
    /// </summary>
    public class CalibrationProject
    {
        //properties
        /// <summary>
        /// Culture
        /// </summary>
        CultureInfo culture;
        /// <summary>
        /// ResourceManager
        /// </summary>
        ResourceManager rm;

        /// <summary>
        /// current image type: buffer or file
        /// </summary>
        private CalibrationForm.SourceType curType;            

        /// <summary>
        /// DataSet name becomes the root XML element in saved project files, so renaming it changes
        /// the file format.
        /// </summary>
        private DataSet ds = new DataSet("CalibrationProject");
        private DataTable dt_data = new DataTable("data");
        private DataTable dt_results = new DataTable("results");
        private DataTable dt_images = new DataTable("images");

        /// <summary>
        /// Object Width
        /// </summary>
        private DataColumn dc_obj_width = new DataColumn("ObjWidth", typeof(int));
        /// <summary>
        /// Object Height
        /// </summary>
        private DataColumn dc_obj_height = new DataColumn("ObjHeight", typeof(int));
        /// <summary>
        /// Field Size
        /// </summary>
        private DataColumn dc_field_size = new DataColumn("FieldSize", typeof(double));
        /// <summary>
        /// Corner detection method
        /// </summary>
        private DataColumn dc_detect_method = new DataColumn("DetectionMethod", typeof(int));
        /// <summary>
        /// Image Path
        /// </summary>
        private DataColumn dc_image_path = new DataColumn("ImagePath", typeof(string));
        /// <summary>
        /// Image Source
        /// </summary>
        private DataColumn dc_source_type = new DataColumn("SourceType", typeof(int));

        /// <summary>
        /// Total Image Count
        /// </summary>
        private DataColumn dc_ImageCount = new DataColumn("ImageCount", typeof(int));

        /// <summary>
        /// ResultFocus_Length_X
        /// </summary>
        private DataColumn dc_focus_lenX = new DataColumn("focus_lenX", typeof(double));
        /// <summary>
        /// ResultFocus_Length_Y
        /// </summary>
        private DataColumn dc_focus_lenY = new DataColumn("focus_lenY", typeof(double));
        /// <summary>
        /// ResultPrincipal_camera_X
        /// </summary>
        private DataColumn dc_PrincipalX = new DataColumn("PrincipalX", typeof(double));
        /// <summary>
        /// ResultPrincipal_camera_Y
        /// </summary>
        private DataColumn dc_PrincipalY = new DataColumn("PrincipalY", typeof(double));
        /// <summary>
        /// Result1st_radial_dist
        /// </summary>
        private DataColumn dc_Dist1 = new DataColumn("Dist1", typeof(double));
        /// <summary>
        /// Result2rd_radial_dist
        /// </summary>
        private DataColumn dc_Dist2 = new DataColumn("Dist2", typeof(double));
        /// <summary>
        /// Result1st_tangential_dist
        /// </summary>
        private DataColumn dc_Dist3 = new DataColumn("Dist3", typeof(double));
        /// <summary>
        /// Result2rd_tangential_dist
        /// </summary>
        private DataColumn dc_Dist4 = new DataColumn("Dist4", typeof(double));

        /// <summary>
        /// Result_errFocus_Length_X
        /// </summary>
        private DataColumn dc_focus_lenX_er = new DataColumn("focus_lenX_er", typeof(double));
        /// <summary>
        /// Result_errFocus_Length_Y
        /// </summary>
        private DataColumn dc_focus_lenY_er = new DataColumn("focus_lenY_er", typeof(double));
        /// <summary>
        /// Result_errPrincipal_camera_X
        /// </summary>
        private DataColumn dc_PrincipalX_er = new DataColumn("PrincipalX_er", typeof(double));
        /// <summary>
        /// Result_errPrincipal_camera_Y
        /// </summary>
        private DataColumn dc_PrincipalY_er = new DataColumn("PrincipalY_er", typeof(double));
        /// <summary>
        /// Result_err1st_radial_dist
        /// </summary>
        private DataColumn dc_Dist1_er = new DataColumn("Dist1_er", typeof(double));
        /// <summary>
        /// Result_err2rd_radial_dist
        /// </summary>
        private DataColumn dc_Dist2_er = new DataColumn("Dist2_er", typeof(double));
        /// <summary>
        /// Result_err1st_tangential_dist
        /// </summary>
        private DataColumn dc_Dist3_er = new DataColumn("Dist3_er", typeof(double));
        /// <summary>
        /// Result_err2rd_tangential_dist
        /// </summary>
        private DataColumn dc_Dist4_er = new DataColumn("Dist4_er", typeof(double));

        /// <summary>
        /// reprojection error(X) of all images
        /// </summary>
        private DataColumn dc_AllImage_errX = new DataColumn("dc_AllImage_errX", typeof(double));
        /// <summary>
        /// reprojection error(Y) of all images
        /// </summary>
        private DataColumn dc_AllImage_errY = new DataColumn("dc_AllImage_errY", typeof(double));
        /// <summary>
        /// calibrate date
        /// </summary>
        private DataColumn dc_Calib_Date = new DataColumn("Calib_Date", typeof(string));
        /// <summary>
        /// Calibrate type
        /// </summary>
        private DataColumn dc_Calib_Type = new DataColumn("Calib_Type", typeof(int));

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="new_culture">Current culture</param>
        public CalibrationProject(CultureInfo new_culture)
        {
            culture = new_culture;
            // The resource base name must match the embedded resource in the assembly that holds
            // FieldSize, or GetString finds nothing for the error messages.
            rm = new ResourceManager("CalibrationToolbox.myRes", typeof(FieldSize).Assembly);
            // Columns are attached here once per instance. Each DataColumn object can belong to
            // only one table, so CreateTables must not run a second time on the same object.
            CreateTables();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="in_iBoardWidth">Object (board) width</param>
        /// <param name="in_iBoardHeight">Object (board) height</param>
        /// <param name="in_dFieldSize">Object (board) field size</param>
        /// <param name="in_iDetectionMethod">Corner detection method</param>
        public CalibrationProject(int in_iBoardWidth, int in_iBoardHeight, double in_dFieldSize, int in_iDetectionMethod)
        {
            // This constructor stores exactly one board row, unlike SetProjectData, which stores
            // one row per array entry.
            rm = new ResourceManager("CalibrationToolbox.myRes", typeof(FieldSize).Assembly);
            CreateTables();

            DataRow row_data = dt_data.NewRow();
            row_data[dc_obj_width] = in_iBoardWidth;
            row_data[dc_obj_height] = in_iBoardHeight;
            row_data[dc_field_size] = in_dFieldSize;
            row_data[dc_detect_method] = in_iDetectionMethod;
            dt_data.Rows.Add(row_data);
        }

        /// <summary>
        /// Store data into DataSet.
        /// </summary>
        /// <param name="in_iBoardWidth"> Object board width</param>
        /// <param name="in_iBoardHeight">Object board height</param>
        /// <param name="in_dFieldSize">Object board field size</param>
        /// <param name="in_iDetectionMethod">Corner detection method</param>
        public void SetProjectData(int[] in_iBoardWidth, int[] in_iBoardHeight, double[] in_dFieldSize, int in_iDetectionMethod)
        {
            // Earlier board rows are dropped, so the table holds only the boards passed in.
            // in_iBoardHeight and in_dFieldSize must be at least as long as in_iBoardWidth, or
            // indexing throws partway through the loop.
            dt_data.Rows.Clear();

            for (int i = 0; i < in_iBoardWidth.Length; i++)
            {
                DataRow row_data = dt_data.NewRow();
                row_data[dc_obj_width] = in_iBoardWidth[i];
                row_data[dc_obj_height] = in_iBoardHeight[i];
                row_data[dc_field_size] = in_dFieldSize[i];
                // The same detection method is written into every board row.
                row_data[dc_detect_method] = in_iDetectionMethod;
                dt_data.Rows.Add(row_data);
            }
        }

        /// <summary>
        /// Get the Object board parameters from calibration project.
        /// </summary>
        /// <param name="out_iBoardWidth">Object board width</param>
        /// <param name="out_iBoardHeight">Object board height</param>
        /// <param name="out_dFieldSize">Object board field size</param>
        /// <param name="out_iDetectionMethod">Corner detection method</param>
        public void GetProjectData(out int[] out_iBoardWidth, out int[] out_iBoardHeight, out double[] out_dFieldSize, out int[] out_iDetectionMethod)
        {
            // An empty board table yields null arrays rather than empty ones, so callers must
            // check for null. The loop below then runs zero times.
            if (dt_data.Rows.Count == 0)
            {
                out_iBoardWidth = null;
                out_iBoardHeight = null;
                out_dFieldSize = null;
                out_iDetectionMethod = null;
            }
            else
            {
                out_iBoardWidth = new int[dt_data.Rows.Count];
                out_iBoardHeight = new int[dt_data.Rows.Count];
                out_iDetectionMethod = new int[dt_data.Rows.Count];
                out_dFieldSize = new double[dt_data.Rows.Count];
            }

            // Each row is unboxed straight to its column type. A DBNull or a value of another type
            // throws InvalidCastException, which is not caught here.
            for (int i = 0; i < dt_data.Rows.Count; i++)
            {
                DataRow row_data = dt_data.Rows[i];
                out_iBoardWidth[i] = (int)row_data[dc_obj_width];
                out_iBoardHeight[i] = (int)row_data[dc_obj_height];
                out_dFieldSize[i] = (double)row_data[dc_field_size];
                out_iDetectionMethod[i] = (int)row_data[dc_detect_method];
            }
        }

        /// <summary>
        /// Create the columns of data tables.
        /// </summary>
        protected void CreateTables()
        {
            // Columns must exist before any NewRow call, because a row takes the table's schema at
            // the moment it is created.
            dt_data.Columns.Add(dc_obj_width);
            dt_data.Columns.Add(dc_obj_height);
            dt_data.Columns.Add(dc_field_size);
            dt_data.Columns.Add(dc_detect_method);

            dt_images.Columns.Add(dc_image_path);
            dt_images.Columns.Add(dc_source_type);

            dt_results.Columns.Add(dc_ImageCount);
            dt_results.Columns.Add(dc_focus_lenX);
            dt_results.Columns.Add(dc_focus_lenY);
            dt_results.Columns.Add(dc_PrincipalX);
            dt_results.Columns.Add(dc_PrincipalY);
            dt_results.Columns.Add(dc_Dist1);
            dt_results.Columns.Add(dc_Dist2);
            dt_results.Columns.Add(dc_Dist3);
            dt_results.Columns.Add(dc_Dist4);

            dt_results.Columns.Add(dc_focus_lenX_er);
            dt_results.Columns.Add(dc_focus_lenY_er);
            dt_results.Columns.Add(dc_PrincipalX_er);
            dt_results.Columns.Add(dc_PrincipalY_er);
            dt_results.Columns.Add(dc_Dist1_er);
            dt_results.Columns.Add(dc_Dist2_er);
            dt_results.Columns.Add(dc_Dist3_er);
            dt_results.Columns.Add(dc_Dist4_er);

            dt_results.Columns.Add(dc_AllImage_errX);
            dt_results.Columns.Add(dc_AllImage_errY);
            dt_results.Columns.Add(dc_Calib_Date);
            dt_results.Columns.Add(dc_Calib_Type);

            // Table names data, images and results become the element names in the XML file. Load
            // depends on the same names to match the rows it reads back.
            ds.Tables.Add(dt_data);
            ds.Tables.Add(dt_images);
            ds.Tables.Add(dt_results);
        }

        /// <summary>
        /// Store all the image sources into a calibration project.
        /// </summary>
        /// <param name="currentSource">Current image source</param>
        /// <param name="ImagePaths">Physical path of image sources.</param>
        public void SetImages(CalibrationForm.SourceType currentSource, string[] ImagePaths)
        {
            // Previous image rows are removed, so the list reflects only the paths given in this
            // call. An empty array leaves the table empty.
            dt_images.Clear();

            foreach (string imgPath in ImagePaths)
            {
                DataRow row_imgs = dt_images.NewRow();
                row_imgs[dc_image_path] = imgPath;
                // The enum value is stored in the int column SourceType, so it is written as a
                // number in the file.
                row_imgs[dc_source_type] = currentSource;
                dt_images.Rows.Add(row_imgs);
            }

            curType = currentSource;
        }

        /// <summary>
        /// Read the image sources from calibration project.
        /// </summary>
        /// <param name="out_eSource">Image source</param>
        /// <param name="out_vImagePaths">Phycical path of image sources</param>
        public void GetImages(out CalibrationForm.SourceType out_eSource, out ArrayList out_vImagePaths)
        {
            out_vImagePaths = new ArrayList();
            // This default is returned when there are no image rows.
            out_eSource = CalibrationForm.SourceType.SOURCE_IMAGES;
            foreach (DataRow row_imgs in dt_images.Rows)
            {
                out_vImagePaths.Add(row_imgs[dc_image_path]);
                // Every row is written with the same source type, so the value from the last row
                // stands for the whole list.
                out_eSource = (CalibrationForm.SourceType)row_imgs[dc_source_type];
            }
        }

        /// <summary>
        /// Save calibration project to a disk file.
        /// </summary>
        /// <param name="in_sFileName">Project file path</param>
        public void Save(String in_sFileName)
        {
            // All rows are marked unchanged before writing, so the file holds plain current
            // values.
            ds.AcceptChanges();
            // The schema is embedded so Load restores the int, double and string column types. The
            // casts in the getters rely on those types.
            ds.WriteXml(in_sFileName, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// Load a calibration project from a disk file.
        /// </summary>
        /// <param name="in_sFileName">Project file path</param>
        public bool Load(String in_sFileName)
        {   
            bool bLoadFlag = true;
            //try to read the input project file
            try
            {
                // Existing rows are cleared first so that reading does not append the file's rows
                // to the current project.
                ds.Clear();
                // ReadSchema merges the file's schema with the tables already defined. Rows then
                // land in the existing columns that the getters read by DataColumn.
                ds.ReadXml(in_sFileName, XmlReadMode.ReadSchema);
            }
            catch (Exception)
            {
                // The exception text is not shown. The user sees only the localized
                // BadProjectFormat message.
                string msgTitle = rm.GetString("error_title", culture);
                string msgString = rm.GetString("BadProjectFormat", culture);
                // After the message the method returns false. The DataSet may be empty or partly
                // filled at that point.
                System.Windows.Forms.MessageBox.Show(msgString, msgTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk); 
                bLoadFlag = false;
            }
            return bLoadFlag;
        }

        /// <summary>
        ///  Add calibration result into project file
        /// </summary>
        /// <param name="in_dF1">X axis direction focusing length</param>
        /// <param name="in_dF2">Y axis direction focusing length</param>
        /// <param name="in_dPrincipalX">X axis direction camara principal point</param>
        /// <param name="in_dPrincipalY">Y axis direction camera principal point</param>
        /// <param name="in_errX">Projected pixel errors(on X axis) between corner points and projected points.</param>
        /// <param name="in_errY">Projected pixel errors(on Y axis) between corner points and projected points.</param>
        /// <param name="in_Dist">Camera Radial and tangential distortion</param>
        /// <param name="in_AllParsErrors">All camera Calibration parameters standard error values</param>
        /// <param name="in_CalibDate">Calibrate date and time</param>
        /// <param name="in_iCbType">Calibrate type</param>
        /// <param name="in_iImageCount">Calibrated images count</param>
        public void AddCalibResult(double[] in_dF1, double[] in_dF2, double[] in_dPrincipalX, double[] in_dPrincipalY,
                       double[] in_errX, double[] in_errY, double[] in_Dist, double[] in_AllParsErrors, 
                       string[] in_CalibDate, int[] in_iCbType, int[] in_iImageCount)
        {
            // Only element 0 of each single-value array is used. in_Dist needs at least 4 entries
            // and in_AllParsErrors at least 8, or indexing throws before the row is added.
            DataRow row_results = dt_results.NewRow();
            row_results[dc_ImageCount] = in_iImageCount[0];
            row_results[dc_focus_lenX] = in_dF1[0];
            row_results[dc_focus_lenY] = in_dF2[0];
            // The layout of in_AllParsErrors is: 0-1 focal length X/Y, 2-3 principal point X/Y,
            // 4-7 the four distortion terms. GetCalibResult reads the same positions back.
            row_results[dc_focus_lenX_er] = in_AllParsErrors[0];
            row_results[dc_focus_lenY_er] = in_AllParsErrors[1];

            row_results[dc_PrincipalX] = in_dPrincipalX[0];
            row_results[dc_PrincipalY] = in_dPrincipalY[0];
            row_results[dc_PrincipalX_er] = in_AllParsErrors[2];
            row_results[dc_PrincipalY_er] = in_AllParsErrors[3];

            row_results[dc_Dist1] = in_Dist[0];
            row_results[dc_Dist2] = in_Dist[1];
            row_results[dc_Dist3] = in_Dist[2];
            row_results[dc_Dist4] = in_Dist[3];
            row_results[dc_Dist1_er] = in_AllParsErrors[4];
            row_results[dc_Dist2_er] = in_AllParsErrors[5];
            row_results[dc_Dist3_er] = in_AllParsErrors[6];
            row_results[dc_Dist4_er] = in_AllParsErrors[7];

            row_results[dc_AllImage_errX] = in_errX[0];
            row_results[dc_AllImage_errY] = in_errY[0];
            row_results[dc_Calib_Date] = in_CalibDate[0];
            row_results[dc_Calib_Type] = in_iCbType[0];
            // Results are appended, so a row's position in dt_results is its result id, starting
            // at 0 in the order added.
            dt_results.Rows.Add(row_results);
        }

        /// <summary>
        /// get previous calibration result from project file
        /// </summary>
        /// <param name="in_iResultsId">result id in data table</param>
        /// <param name="out_dF1">X axis direction focusing length, return</param>
        /// <param name="out_dF2">Y axis direction focusing length, return</param>
        /// <param name="out_dPrincipalX">X axis direction camara principal point, return</param>
        /// <param name="out_dPrincipalY">Y axis direction camara principal point, return</param>
        /// <param name="out_errX">Projected pixel errors(on X axis) between corner points and projected points., return</param>
        /// <param name="out_errY">Projected pixel errors(on Y axis) between corner points and projected points., return</param>
        /// <param name="out_Dist">Camera Radial and tangential distortion, return</param>
        /// <param name="out_AllParsErrors">Error values of all calibration parameters</param>
        /// <param name="out_CalibDate">Calibrate date and time</param>
        /// <param name="out_iCbType">Calibrate type</param>
        /// <param name="out_iImageCount">Calibrated images count</param>
        public bool GetCalibResult(int in_iResultsId, double[] out_dF1, double[] out_dF2, double[] out_dPrincipalX, double[] out_dPrincipalY,
                       double[] out_errX, double[] out_errY, double[] out_Dist, double[] out_AllParsErrors, 
                       string[] out_CalibDate, int[] out_iCbType, int[] out_iImageCount)
        {
            bool bGetResults = true;

            //check if the result index is out of the range
            if ((in_iResultsId < 0) || (in_iResultsId >= dt_results.Rows.Count))
            {
                return false;
            }
            
            DataRow row_results = dt_results.Rows[in_iResultsId];
            // Output arrays are filled field by field. If a cast fails midway, the earlier entries
            // are already overwritten when false is returned.
            try
            {                
                // Casts unbox to the exact column type. A missing value (DBNull) or a differing
                // type in a loaded file throws InvalidCastException, which is caught below.
                out_iImageCount[0] = (int)row_results[dc_ImageCount];
                out_dF1[0] = (double)row_results[dc_focus_lenX];
                out_dF2[0] = (double)row_results[dc_focus_lenY];
                out_AllParsErrors[0] = (double)row_results[dc_focus_lenX_er];
                out_AllParsErrors[1] = (double)row_results[dc_focus_lenY_er];

                out_dPrincipalX[0] = (double)row_results[dc_PrincipalX];
                out_dPrincipalY[0] = (double)row_results[dc_PrincipalY];
                out_AllParsErrors[2] = (double)row_results[dc_PrincipalX_er];
                out_AllParsErrors[3] = (double)row_results[dc_PrincipalY_er];

                out_Dist[0] = (double)row_results[dc_Dist1];
                out_Dist[1] = (double)row_results[dc_Dist2];
                out_Dist[2] = (double)row_results[dc_Dist3];
                out_Dist[3] = (double)row_results[dc_Dist4];
                out_AllParsErrors[4] = (double)row_results[dc_Dist1_er];
                out_AllParsErrors[5] = (double)row_results[dc_Dist2_er];
                out_AllParsErrors[6] = (double)row_results[dc_Dist3_er];
                out_AllParsErrors[7] = (double)row_results[dc_Dist4_er];

                out_errX[0] = (double)row_results[dc_AllImage_errX];
                out_errY[0] = (double)row_results[dc_AllImage_errY];
                out_CalibDate[0] = (string)row_results[dc_Calib_Date];
                out_iCbType[0] = (int)row_results[dc_Calib_Type];
            }
            catch (System.Exception)
            {
                string msgTitle = rm.GetString("error_title", culture);
                // The localized text replaces the exception message, so only BadProjectFormat is
                // shown to the user.
                string msgString = rm.GetString("BadProjectFormat", culture);
                System.Windows.Forms.MessageBox.Show(msgString, msgTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                bGetResults = false;
            }
            return bGetResults;
        }

        /// <summary>
        ///  get previous calibration date from result id
        /// </summary>
        /// <param name="in_iResultsId">result id in data table</param>        
        /// <param name="out_CalibDate">Calibrate date and time</param>        
        public bool GetCalibDate(int in_iResultsId, string[] out_CalibDate)
        {
            //check if the result index is out of the range
            if ((in_iResultsId < 0) || (in_iResultsId >= dt_results.Rows.Count))
            {
                // An out-of-range id returns false and leaves out_CalibDate untouched.
                return false;
            }

            DataRow row_results = dt_results.Rows[in_iResultsId];
            // A DBNull date throws InvalidCastException here, because this method has no catch.
            out_CalibDate[0] = (string)row_results[dc_Calib_Date];
            return true;
        }

        /// <summary>
        /// Get Results count
        /// </summary>
        /// <returns> count of the exits results</returns>
        public int GetResultsCount()
        {
            return dt_results.Rows.Count;
        }

        /// <summary>
        /// Set new culture
        /// </summary>
        /// <param name="new_culture">New culture</param>
        public void SetCulture(CultureInfo new_culture)
        {
            // This only affects the language of message boxes shown after this call.
            culture = new_culture;
        }

        /// <summary>
        /// Get undistort related calibration results
        /// </summary>
        /// <param name="in_iResultsId">result id in data table</param>
        /// <param name="out_dF1">X axis direction focusing length, return</param>
        /// <param name="out_dF2">Y axis direction focusing length, return</param>
        /// <param name="out_dPrincipalX">X axis direction camara principal point, return</param>
        /// <param name="out_dPrincipalY">Y axis direction camara principal point, return</param>
        /// <param name="out_Dist">Camera Radial and tangential distortion, return</param>
        public bool GetUndistortInfo(int in_iResultsId, double[] out_dF1, double[] out_dF2, double[] out_dPrincipalX, double[] out_dPrincipalY,
             double[] out_Dist)
        {
            //check if the result index is out of the range
            if ((in_iResultsId < 0) || (in_iResultsId >= dt_results.Rows.Count))
            {
                // An out-of-range id returns false and leaves all output arrays untouched.
                return false;
            }

            DataRow row_results = dt_results.Rows[in_iResultsId];
            // Only the fields needed for undistortion are read. Errors and date are skipped, and
            // failed casts are not caught.
            out_dF1[0] = (double)row_results[dc_focus_lenX];
            out_dF2[0] = (double)row_results[dc_focus_lenY];
            out_dPrincipalX[0] = (double)row_results[dc_PrincipalX];
            out_dPrincipalY[0] = (double)row_results[dc_PrincipalY];

            // out_Dist must hold at least 4 entries, in the same order as in AddCalibResult.
            out_Dist[0] = (double)row_results[dc_Dist1];
            out_Dist[1] = (double)row_results[dc_Dist2];
            out_Dist[2] = (double)row_results[dc_Dist3];
            out_Dist[3] = (double)row_results[dc_Dist4];
            return true;
        }

        /// <summary>
        /// Clear all calibration project data
        /// </summary>
        public void Reset()
        {
            // Only rows are removed. Columns and tables stay attached, so the same instance can be
            // filled again without calling CreateTables.
            ClearCalibResults();
            dt_data.Rows.Clear();
            dt_images.Rows.Clear();
        }

        /// <summary>
        /// Clear the previous calibration results
        /// </summary>
        public void ClearCalibResults()
        {
            // Result ids restart at 0 after this, so any ids held by callers become invalid.
            dt_results.Rows.Clear();
        }
    }
}

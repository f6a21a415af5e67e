/*
 * Exposes read-only static settings with built-in defaults. Every getter calls CheckToLoad before
 * returning its field, and CheckToLoad clears _needToLoad on its first call, so later calls skip
 * its body; nothing else in this class assigns the fields, so each getter returns its initializer.
 */
using System.Windows.Forms;
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Properties;
using Library.Net;

namespace DatabaseAssessmentTool
{
    class AppConfig
    {
        private static bool _isPurchased = false;
        private static string _fixedColumnSuffix = "_Old";
        private static float _customEnumThreshold = 0.1f;
        /// <summary>
        /// Pipe-separated list of accepted strings; a caller would need to split on '|' to get the
        /// five entries.
        /// </summary>
        private static string _booleanValues = "1|Y|yes|true|t";
        private static bool _immediateAssess = true;
        private static bool _needToLoad = true;

        public static bool IsPurchased
        {
            get
            {
                CheckToLoad();
                return _isPurchased;
            }
        }
        public static string FixedColumnSuffix
        {
            get
            {
                CheckToLoad();
                return _fixedColumnSuffix;
            }
        }
        public static float CustomEnumThreshold
        {
            get
            {
                CheckToLoad();
                return _customEnumThreshold;
            }
        }
        public static string BooleanValues
        {
            get
            {
                CheckToLoad();
                return _booleanValues;
            }
        }
        public static bool ImmediateAssess
        {
            get
            {
                CheckToLoad();
                return _immediateAssess;
            }
        }

        /// <summary>
        /// Only the first call finds the flag true and clears it, so this body runs once per
        /// process.
        /// </summary>
        private static void CheckToLoad()
        {
            if (_needToLoad)
            {
                _needToLoad = false;
            }
        }
    }
}

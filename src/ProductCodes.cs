/*
 * Holds product code strings, each five characters long, as static fields of a struct, so callers
 * read them by type name without creating an instance.
 */
namespace EvbeVel
{
    /// <summary>
    /// The struct has no instance fields, so an instance carries no data and every value lives in
    /// shared static storage.
    /// </summary>
    public struct ProductCodes
    {
        /// <summary>
        /// These fields are static but neither const nor readonly, so any code can reassign one at
        /// runtime and every later read in the process sees the new string.
        /// </summary>
        public static string STUDY_1200 = "S1209";
        public static string STUDY_700 = "S0709";
        public static string STUDY_500 = "S0509";
	    public static string LITE_RECORDER = "SL005";
		public static string LITE_RECORDER_7 = "SL007";
		public static string LITE_RECORDER_MP3 = "SLMP3";
		public static string STUDY_PRIMARY = "SPR07";
        public static string BELLAVEX_VOICENET = "SVA07";
        public static string AP_EXAM = "TUTAP";
        public static string VOCAB = "TUTVC";
        public static string MP3 = "STMP3";
        public static string TTS = "TUTTS";
        public static string CONTENT_TUTOR = "COTUT";
        public static string CONTENT_BOTH = "COBOT";
        public static string CONTENT_CLASSROOM = "COCLA";
        public static string CONTENT_SOLO = "COSOL";
        public static string LISTENING_COMPREHENSION = "TUTLC";
        public static string MODEL_IMITATION = "TUTMI";
        public static string READING_PRACTICE = "TUTRP";
        public static string ROUND_TABLE_DISCUSSION = "TUTRT";
        public static string EXERCISE = "TUTCE";
        public static string PRONOUNCE = "TUTPR";
        public static string TELEPHONE = "TUTTE";
        public static string VIDEOPAIRING = "TUTVP";
		public static string SCREEN_RECORD = "TUTSC";
		public static string INTERPRETING = "TUTIA";
		public static string INTERPRETING_STS = "TUTIT";
        public static string ADMINTOOL = "ADT09";
        /// <summary>
        /// Every value in this list is distinct, so a matched code string leads back to exactly one
        /// field.
        /// </summary>
        public static string PRIMARY_SOLO = "SPS07";
    }
}

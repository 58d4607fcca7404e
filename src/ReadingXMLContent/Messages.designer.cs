namespace ReadingXMLContent {
    internal class Messages {
        
        internal static string WORD_NOT_INSTALLED_ALERT;
        
        internal static string ANOTHER_INSTANCE_RUNNING_ALERT;
        
        internal static string PURCHASE_FULL_VERSION;
        
        internal static string FILE_DATA_CANNOT_RECOVER;
        
        internal static string SAVE_AS_RTF_SUCCESSFULL;
        
        internal static string UNABLE_TO_RECOVER_THE_FILE_DATA_MISSING;
        
        internal static string CLOSE_CONFIRM;
        
        internal static string PREVIEW_MESSAGE;
        
        internal static string FILE_RECOVERED_SAVED;
        
        internal static string FILE_CANNOT_OPEN;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Messages"/> class.
        /// </summary>
        public Messages() {
        }
        
        /// <summary>
        /// Initializes the <see cref="Messages"/> class.
        /// </summary>
        static Messages() {
            WORD_NOT_INSTALLED_ALERT = "Please install Word 2007 or higher to save as Docx.";
            ANOTHER_INSTANCE_RUNNING_ALERT = "Another instance of the application is running.";
            PURCHASE_FULL_VERSION = "Please purchase full version to get this feature available.";
            FILE_DATA_CANNOT_RECOVER = "Unable to recover the file as the data is missing from the current MS Word file.";
            SAVE_AS_RTF_SUCCESSFULL = "File save as RTF successfully.";
            UNABLE_TO_RECOVER_THE_FILE_DATA_MISSING = "Unable to recover the file as the data is missing from the current MS Word file.";
            CLOSE_CONFIRM = "Are you sure you want to close this application ?";
            PREVIEW_MESSAGE = "Preview displays only the first page of the recovered file.";
            FILE_RECOVERED_SAVED = "Docx file recovered and saved successfully.";
            FILE_CANNOT_OPEN = "Error encountered while opening the file";
        }
    }
}

/*
 * Carries the result of an operation. The parameterless constructor marks success, while both
 * other constructors mark failure with a title and an optional message and detail text.
 */
namespace InterfaceFactoryNS
{
    public class ErrorMessage
    {
        public enum ErrorE { S_OK, S_FAILED };
        public enum ErrorTypeE { E_USER, E_SYSTEM };

        /// <summary>
        /// The status is a public field, so it can still be changed after construction.
        /// </summary>
        public ErrorE error;
        public string messgae { get; set; }
        public string title { get; set; }
        public string detailErrorMessage { get; set; }
        public ErrorTypeE errorType;

        public ErrorMessage()
        {
            error = ErrorE.S_OK;
        }

        public ErrorMessage( ErrorTypeE _errorType, string _title, string _messgae = "", string _detailErrorMessage = "")
        {
            error = ErrorE.S_FAILED;

            messgae = _messgae;
            title = _title;
            detailErrorMessage = _detailErrorMessage;
            errorType = _errorType;
        }

        /// <summary>
        /// Behaves like the constructor above, but always classifies the error as E_USER.
        /// </summary>
        public ErrorMessage(string _title, string _messgae = "", string _detailErrorMessage = "")
        {
            error = ErrorE.S_FAILED;

            messgae = _messgae;
            title = _title;
            detailErrorMessage = _detailErrorMessage;
            errorType = ErrorTypeE.E_USER;
        }

        /// <summary>
        /// NoError and Error read only the error field and always return opposite values.
        /// </summary>
        public bool NoError()
        {
            return (error == ErrorE.S_OK);
        }

        public bool Error()
        {
            return (error != ErrorE.S_OK);
        }
    }
}

using VideoDownloader.Model.Enums;

namespace VideoDownloader.Model.Errors
{
    public class ConversionError : IError
    {
        /// <summary>
        /// Codes are offset by 8, so None is 8, not 0. A code of 0 matches no constant.
        /// </summary>
        private const uint Namespace = 8;

        public const uint None = Namespace + 0;
        public const uint CannotSave = Namespace + 1;
        public const uint InitializationFailed = Namespace + 2;
        public const uint ConversionFailed = Namespace + 3;
        public const uint Unknown = Namespace + 4;
        public const uint CannotOpenFile = Namespace + 5;
        public const uint ConversionInitializeFailed = Namespace + 6;
        public const uint InternalConversionError = Namespace + 7;
        public const uint NoOutFile = Namespace + 8;
        public const uint NotExistingFolder = Namespace + 9;
        public const uint OutputFileNotFound = Namespace + 10;

        public uint Error { get; set; }
        
        /// <summary>
        /// Only CannotSave, InitializationFailed and ConversionFailed get a specific category.
        /// ConversionInitializeFailed and all the others fall to Unknown.
        /// </summary>
        public ErrorMessageCategory GetMessageCategory()
        {
            switch (Error)
            {
                case CannotSave:
                    return ErrorMessageCategory.CannotSave;
                case InitializationFailed:
                case ConversionFailed:
                    return ErrorMessageCategory.ConversionFailed;
                default:
                    return ErrorMessageCategory.Unknown;
            }
        }

        #region Equality members

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the other parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(ConversionError other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.Error == Error;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type match, so an instance of a derived type never equals a ConversionError.
            if (obj.GetType() != typeof (ConversionError)) return false;
            return Equals((ConversionError) obj);
        }

        public static bool operator ==(ConversionError firstError, ConversionError secondError)
        {
            // Two nulls are equal. Null and non-null are not, and no NullReferenceException is
            // raised.
            if (ReferenceEquals(firstError, null) || ReferenceEquals(secondError, null)) return ReferenceEquals(firstError, secondError);
            return firstError.Error == secondError.Error;
        }
        public static bool operator !=(ConversionError firstError, ConversionError secondError)
        {
            return !(firstError == secondError);
        }
        #endregion

        /// <summary>
        /// Lets the uint constants be assigned where a ConversionError is expected. Each conversion
        /// creates a new instance, so compare with == or Equals, not by reference.
        /// </summary>
        public static implicit operator ConversionError(uint code)
        {
            var error = new ConversionError {Error = code};
            return error;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes only Error, matching Equals.
            return Error.GetHashCode();
        }

    }
}

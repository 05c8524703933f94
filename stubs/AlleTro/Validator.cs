// Stand-in for the device bridge's receipt validator (AlleTro.IAPValidator.Validator): there is no
// store receipt to check, so validation always fails.
namespace AlleTro.IAPValidator
{
    public static class Validator
    {
        public enum Result
        {
            ValidationSucceded,
            ValidationFailed
        }

        public static Result ValidationResult
        {
            get { return Result.ValidationFailed; }
        }
    }
}

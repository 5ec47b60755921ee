namespace Storgs
{
    /// <summary>
    /// Result of a storage operation. The code names success in several spellings and compares
    /// them with each other (a loader returns OK where its caller tests Ok or Success), so all
    /// success names share one value; every failure name has a value of its own.
    /// </summary>
    public enum StorageResponce
    {
        Ok = 0,
        OK = Ok,
        Success = Ok,
        Successful = Ok,
        GOOD = Ok,
        Done = Ok,
        Complite = Ok,
        Error,
        ERROR,
        Fail,
        FailQueryToDB,
        ErrorAddding,
        ErrorData,
        DATA_ERROR,
        NoExecuted,
        DataBaseIsWrong,
        DataBaseNotResponce,
        DatabaseNull,
        DataConnectEndl,
    }

    public static class StorageResponceSuccesHelper
    {
        public static bool IsGoodResponce(StorageResponce responce) => responce == StorageResponce.Ok;
    }
}

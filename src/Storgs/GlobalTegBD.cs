namespace Storgs
{
    /// <summary>
    /// Tags of the database layer: the log prefix and the column names read from the untyped
    /// results of the pattern and point functions.
    /// </summary>
    public static class GlobalTegBD
    {
        public const string cCONNECT = "CONNECT";

        // Device patterns (GetDbPatterns): integer, integer, text
        public const string csTypedevice = "dev_typ_id";
        public const string csIDParameterTypeDevice = "pr_typ_id";
        public const string csNameParameterTypeDev = "pr_name";

        // Points of all devices (GetPointReadAll): all integer
        public const string csIDPoint = "point_id";
        public const string csIDDeviceparameters = "dev_id";
        public const string csNumberParameters = "number_par";
        public const string csIDResourceparameter = "res_par_id";
    }
}

namespace DaldeRel
{
    /// <summary>
    /// The platform's error log: the global ErrorLog under the platform's name.
    /// </summary>
    public class ErrorLog : global::ErrorLog
    {
    }
}

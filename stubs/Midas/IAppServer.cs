// Stand-in for the MIDAS type library's interop assembly (Midas), which no package registry
// serves. It holds only the IAppServer members that KNmProve implements.
using System.Runtime.InteropServices;

namespace Midas
{
    /// <summary>
    /// The MIDAS application server interface, as KNmProve implements it.
    /// </summary>
    public interface IAppServer
    {
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, [Optional] string CommandText, [Optional] ref object Params, [Optional] ref object OwnerData);
        object AS_DataRequest(string ProviderName, object Data);
        object AS_GetProviderNames();
        object AS_GetParams(string ProviderName, ref object OwnerData);
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
    }
}

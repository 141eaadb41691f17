/*
 * Declares OperatorMPD management over an int-keyed observable cache. It covers refresh, listing,
 * fetching by a passed OperatorMPD, connection info by id, code reset, saving, and deletion singly
 * or in bulk.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;

namespace Sytaro.LandeLin.Providers
{
    public interface IOperatorMPDProvider
    {
        IObservableCache<OperatorMPD, int> AllObjects { get; }
        Task<System.Reactive.Unit> RefreshAsync();


        OperatorMPD GetOperatorMPD(OperatorMPD operatorMPD);

        Task<OperatorMPDConnectionInfo> GetOperatorMPDConnectionInfoAsync(int operatorMPDId);

        Task<OperatorMPD> GetOperatorMPDAsync(OperatorMPD operatorMPD);
        /// <summary>
        /// Takes the whole OperatorMPD rather than its id and returns an OperatorMPD.
        /// </summary>
        Task<OperatorMPD> ResetOperatorMPDCodesAsync(OperatorMPD operatorMPD);

        Task<IEnumerable<OperatorMPD>> GetOperatorMPDListAsync();


        void DeleteOperatorMPD(int operatorMPDId);
        void DeleteOperatorMPDs(IEnumerable<int> operatorMPDIds);

        Task<GenericSaveEventArgs> SaveOperatorMPDAsync(OperatorMPD operatorMPD);
    }
}

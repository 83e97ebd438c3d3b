/*
 * Runs the base asset create or update. When that throws DuplicateAssetNameException, the
 * exception goes to HandleDuplicateAssetName instead of propagating; any other exception still
 * reaches the caller.
 */
using System;
using System.Threading.Tasks;
using Prism.Navigation;
using TrackIT.Services.Asset;
using TrackIT.Services.Device;
using TrackIT.Services.Record;
using TrackIT.Validation;

namespace TrackIT.ViewModels.v2019_03
{
    public class CreateAssetPageViewModel_2019_03 : CreateAssetPageViewModel
    {
        public CreateAssetPageViewModel_2019_03(INavigationService navigationService, IAssetService assetService,
            IDeviceService deviceService, IRecordService recordService)
            : base(navigationService, assetService, deviceService, recordService)
        {
        }

        protected override async Task CreateUpdateAsset()
        {
            try
            {
                await base.CreateUpdateAsset();
            }
            catch (DuplicateAssetNameException)
            {
                HandleDuplicateAssetName();
            }
        }

    }
}

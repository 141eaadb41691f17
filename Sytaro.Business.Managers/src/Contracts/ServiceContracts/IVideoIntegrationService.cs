using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IVideoIntegrationService
    {
        [OperationContract]
        bool IsVideoIntegrationEnabled();

        [OperationContract]
        IEnumerable<ViCamera> GetViCamerasList();

        [OperationContract]
        IEnumerable<DoorViCameras> GetDoorViCamerasList();

        [OperationContract]
        DoorViCameras GetDoorViCameras(int doorId);

        [OperationContract]
        DateTime GetDoorIdsWithHasCamerasCacheLastUpdated();

        [OperationContract]
        IDictionary<int, bool> GetDoorIdsWithHasCamerasCache();

        [OperationContract]
        Media GetCameraThumbnail(string cameraId, double microseconds = -1, int width = 400, int height = 0);

        [OperationContract]
        void AddCameraToDoor(int doorId, string cameraId);

        [OperationContract]
        void RemoveCameraFromDoor(int doorId, string cameraId);
    }
}

using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IVideoIntegrationService : IServiceContract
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
        Media GetCameraThumbnail(string cameraId, double microseconds = -1, int width = 400, int height = 0);

        [OperationContract]
        void AddCameraToDoor(int doorId, string cameraId);

        [OperationContract]
        void RemoveCameraFromDoor(int doorId, string cameraId);
    }
}

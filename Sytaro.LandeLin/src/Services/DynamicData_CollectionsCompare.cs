/*
 * Declares obsolete service types: four empty classes and a generic base exposing an observable
 * cache of reactive objects keyed by int, which only the class itself or a subclass can assign.
 */
using Sytaro.LandeLin.ViewModels;
using Sytaro.LandeLin.Views;
using DynamicData;
using ReactiveUI;
using System;

namespace Sytaro.LandeLin.Services
{
    [Obsolete]
    public class DynamicOperatorMPDService
    {
    }

    [Obsolete]
    public class DynamicDoorService
    {
    }

    [Obsolete]
    public class DynamicUserService
    {
    }

    [Obsolete]
    public class DynamicTimeScheduleService
    {
    }

    [Obsolete]
    public class DynamicSeviceBase<ReactiveObj> : IDynamicService<ReactiveObj> where ReactiveObj : ReactiveObject
    {
        public DynamicData.IObservableCache<ReactiveObj, int> AllObjects { get; protected set; }
    }
}

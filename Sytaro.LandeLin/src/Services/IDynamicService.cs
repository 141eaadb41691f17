/*
 * Exposes all items of a ReactiveObject type as a DynamicData cache keyed by int. It is marked
 * Obsolete, so every use draws a compiler warning.
 */
using DynamicData;
using ReactiveUI;
using System;
using System.Reactive.Subjects;

namespace Sytaro.LandeLin.Services
{
    [Obsolete]
    public interface IDynamicService<ReactiveObj> where ReactiveObj : ReactiveObject
    {
        IObservableCache<ReactiveObj, int> AllObjects { get; }
    }   
}

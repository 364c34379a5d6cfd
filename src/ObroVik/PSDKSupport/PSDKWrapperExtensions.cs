/*
 * Initializes or disposes the wrapper's support services. Both public extensions go through
 * PerformAction, which walks a list built fresh from the wrapper's service properties in a fixed
 * order, skips null entries with a warning, and returns the wrapper so calls can be chained.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObroVik.PSDKSupport
{
    public static class PSDKWrapperExtensions
    {
        #region Enums

        private enum ActionType
        {
            Initialize,
            Dispose
        }

        #endregion
        #region Static Methods

        public static PSDKWrapper InitializeSupportServices(this PSDKWrapper wrapper)
        {
            return PerformAction(wrapper, ActionType.Initialize);
        }
        public static PSDKWrapper DisposeServices(this PSDKWrapper wrapper)
        {
            return PerformAction(wrapper, ActionType.Dispose);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Builds a new list on each call from whatever the properties hold now. Null entries are
        /// kept here and filtered out in PerformAction.
        /// </summary>
        public static List<PSDKSupportService> GenerateServiceList(this PSDKWrapper wrapper)
        {
            return new List<PSDKSupportService>
            {
                wrapper.Analytics,
                wrapper.AdvertDisplay,
                wrapper.BannerSpace,
                wrapper.RVDisplay,
                wrapper.RateApp,
                wrapper.Share,
                wrapper.Shop
            };
        }
        private static PSDKWrapper PerformAction(PSDKWrapper wrapper, ActionType action)
        {
            var services = wrapper.GenerateServiceList();
            foreach (var service in services)
            {
                // A null service only logs a warning, and the remaining services are still
                // processed.
                if (service == null)
                {
                    UnityEngine.Debug.LogWarning("PSDK::Missing Service");
                    continue;
                }
                switch (action)
                {
                    case ActionType.Initialize:
                        service.Initialize(wrapper);
                        break;
                    case ActionType.Dispose:
                        service.Dispose();
                        break;
                    // Reachable only with an ActionType value outside the two declared ones.
                    default:
                        throw new NotImplementedException("unknown action type requested");
                }
            }
            return wrapper;
        }

        #endregion
    }
}

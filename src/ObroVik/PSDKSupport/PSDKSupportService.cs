/*
 * Base class for PSDK support services. New logs the type name and calls the parameterless
 * constructor. Initialize(wrapper) stores the wrapper, runs the subclass hook and only then sets
 * Initialized. Dispose does nothing here, and subclasses override it to detach their handlers.
 */
using System;
using TabTale.Plugins.PSDK;
using ObroVik.Core.Extensions;
using UnityEngine;

namespace ObroVik.PSDKSupport
{
    public abstract class PSDKSupportService : IDisposable
    {

        #region Constructors
        protected PSDKSupportService()
        {
            Initialized = false;
        }
        #endregion

        #region Properties
        public PSDKWrapper PSDK { get; private set; }
        public bool Initialized { get; private set; }
        #endregion

        #region Static Methods
        public static T New<T>() where T : PSDKSupportService, new()
        {
            PsdkUtils.NativeLog("PSDK::Creating Service::" + typeof(T).Name);
            return new T();
        }
        #endregion
        #region Instance Methods
        /// <summary>
        /// PSDK is set before the subclass hook runs, so overrides can use it. If the hook throws,
        /// Initialized stays false.
        /// </summary>
        public void Initialize(PSDKWrapper wrapper)
        {
            PSDK = wrapper;
            Initialize();
            Initialized = true;
        }

        protected abstract void Initialize();

        public virtual void Dispose()
        {
            
        }

        #endregion

    }
}

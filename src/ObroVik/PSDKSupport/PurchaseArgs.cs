/*
 * Carries the StoreItem that a shop purchase event concerns.
 */
using System;
using UnityEngine;

namespace ObroVik.PSDKSupport
{
    public class PurchaseArgs : EventArgs
    {
        public readonly StoreItem Target;

        public PurchaseArgs(StoreItem target)
        {
            Target = target;
        }
    }
}

/*
 * Event payload that carries an advert type to its handlers.
 */
using System;

namespace ObroVik.PSDKSupport
{
    public class AdvertArgs : EventArgs
    {
        /// <summary>
        /// Readonly, so the type is fixed once the constructor sets it.
        /// </summary>
        public readonly AdvertType Type;
        public AdvertArgs(AdvertType type)
        {
            Type = type;
        }
    }
}

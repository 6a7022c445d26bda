/*
 * Builds one IDRM implementation chosen by a type string and stores it in a static field, so later
 * calls return that same object.
 */
using System;

namespace EVTEZO.Client.Service.Lib.DRM
{
    internal static class DRMFactory
    {
        private static IDRM _drm;

        public static IDRM GetInstance(string drmType)
        {
            // Only the first successful call chooses the class; after that drmType is ignored,
            // even a value that would reach the default case.
            if (_drm == null)
                switch (drmType)
                {
                    case "SHADOWCUBE":
                        _drm = new ShadowCubeDRM();
                        break;
                    case "SOFTCAMP":
                        _drm = new SoftcampDRM();
                        break;
                    case "MARKANY":
                        _drm = new MarkanyDRM();
                        break;
                    default:
                        // An unmatched string throws here and leaves _drm null, so the next call
                        // tries again. A null string also lands here.
                        throw new NotImplementedException();
                }
            return _drm;
        }
    }
}

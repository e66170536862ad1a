/*
 * Callback type that takes a single path string, used for save results.
 */
using UnityEngine;

namespace NatCamU.Core {
    public delegate void SaveCallback (string path);
}

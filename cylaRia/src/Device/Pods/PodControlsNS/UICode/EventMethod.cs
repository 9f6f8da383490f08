/*
 * Delegate type with the standard sender and EventArgs handler signature.
 */
using System;

namespace cylaRia.Device.Pods.PodControlsNS.UICode
{
    public delegate void EventMethod( object sender, EventArgs e);
}

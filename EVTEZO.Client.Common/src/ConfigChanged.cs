/*
 * Callback signature for reporting which configuration setting changed.
 */
namespace EVTEZO.Client.Common
{
    internal delegate void ConfigChanged(ChangedProperty property);
}

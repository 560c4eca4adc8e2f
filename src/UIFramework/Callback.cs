/*
 * Delegate type for handlers that take a single CallbackData argument.
 */
namespace UIFramework
{
    public delegate void Callback(CallbackData data);
}

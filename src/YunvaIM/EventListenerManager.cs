/*
 * Keeps a static table from SDK protocol values to multicast callbacks, so code can subscribe to a
 * protocol and the SDK can dispatch payloads to it. AddListener and RemoveListener grow and shrink
 * each entry's delegate chain under a lock on the table, and drop the key once its chain is empty.
 * Invoke runs every handler in the chain with the same object and logs any exception instead of
 * rethrowing it. UnInit empties the table for all protocols.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace YunvaIM
{
    /// <summary>
    /// 定义委托
    /// </summary>
    /// <param name="args"></param>
    public delegate void Callback<T>(T args);

    public static class EventListenerManager
    {
        private static Dictionary<ProtocolEnum, Delegate> mProtocolEventTable = new Dictionary<ProtocolEnum, Delegate>();

        /// <summary>
        /// 添加协议监听
        /// </summary>
        /// <param name="protocolEnum"></param>
        /// <param name="kHandler"></param>
        public static void AddListener(ProtocolEnum protocolEnum, Callback<object> kHandler)
        {
            lock (mProtocolEventTable)
            {
                if (!mProtocolEventTable.ContainsKey(protocolEnum))
                {
                    // A null placeholder gives the combine below a key to read;
                    // Delegate.Combine(null, h) returns h.
                    mProtocolEventTable.Add(protocolEnum, null);
                }
                // Adding the same handler twice puts it in the chain twice, so it then runs twice
                // per Invoke.
                mProtocolEventTable[protocolEnum] = (Callback<object>)Delegate.Combine((Callback<object>)mProtocolEventTable[protocolEnum], kHandler);
            }
        }

        /// <summary>
        /// 移除协议监听
        /// </summary>
        /// <param name="protocolEnum"></param>
        /// <param name="kHandler"></param>
        public static void RemoveListener(ProtocolEnum protocolEnum, Callback<object> kHandler)
        {
            lock (mProtocolEventTable)
            {
                if (mProtocolEventTable.ContainsKey(protocolEnum))
                {
                    // Delegate.Remove drops the last occurrence of kHandler; a handler that was
                    // never added leaves the chain unchanged.
                    mProtocolEventTable[protocolEnum] = (Callback<object>)Delegate.Remove((Callback<object>)mProtocolEventTable[protocolEnum], kHandler);

                    if (mProtocolEventTable[protocolEnum] == null)
                    {
                        mProtocolEventTable.Remove(protocolEnum);
                    }
                }
            }
        }

        /// <summary>
        /// 处理协议
        /// </summary>
        /// <param name="protocolEnum"></param>
        /// <param name="arg1"></param>
        public static void Invoke(ProtocolEnum protocolEnum, object arg1)
        {
            try
            {
                Delegate d;
                if (mProtocolEventTable.TryGetValue(protocolEnum, out d))
                {
                    Callback<object> callback = (Callback<object>)d;
                    if (callback != null)
                    {
                        // One throwing handler stops the rest of the chain, because the catch
                        // wraps the whole call.
                        callback(arg1);
                    }
                }
            }
            catch(Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static void UnInit()
        {
            mProtocolEventTable.Clear();
        }
    }
}

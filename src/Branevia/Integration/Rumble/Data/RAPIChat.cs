/*
 * Holds the chat connection settings parsed from the platform data and, as the host is assigned,
 * resolves it to an IP address kept in ChatHostIP. The ChatHost setter runs
 * GetResolvedConnecionIPAddress synchronously, so building the object waits on a DNS lookup
 * whenever the host is a name rather than a literal address. ChatHostIP stays null when resolution
 * fails, while ChatHost keeps the given text either way.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace Branevia.Integration.Rumble.Data
{
    internal sealed class RAPIChat
    {
        private string m_chatHost;

        internal RAPIChat(bool p_chatEnabled, string p_chatHost, string p_chatResource, string p_chatUsername, string p_chatPassword)
        {
            // apply the data values
            ChatEnabled = p_chatEnabled;
            ChatHost = p_chatHost;
            ChatResource = p_chatResource;
            ChatUsername = p_chatUsername;
            ChatPassword = p_chatPassword;
        }

        internal bool ChatEnabled { get; private set; }
        internal string ChatHostIP { get; private set; }

        internal string ChatHost {
            get {
                return m_chatHost;
            }
            private set {
                Debug.Log("value " + value);
                IPAddress chatHostIPAddress;
                bool isResolved = GetResolvedConnecionIPAddress(value, out chatHostIPAddress);
                // Only a successful resolution writes ChatHostIP; a failed one leaves it as it
                // was, which is null for a new object.
                if (isResolved) {
                    ChatHostIP = chatHostIPAddress.ToString();
                    Debug.Log("resolved " + ChatHostIP);
                }
                m_chatHost = value;
            }
        }

        internal string ChatResource { get; private set; }
        internal string ChatUsername { get; private set; }
        internal string ChatPassword { get; private set; }

        public override string ToString()
        {
            return string.Format("[RAPIChat: ChatEnabled={0}, ChatHost={1}, ChatResource={2}, ChatUsername={3}, ChatPassword={4}]", ChatEnabled, ChatHost, ChatResource, ChatUsername, ChatPassword);
        }

        private bool GetResolvedConnecionIPAddress(string serverNameOrURL, out IPAddress resolvedIPAddress) {
            bool resolved = false;
            IPHostEntry serverHostEntry = null;
            IPAddress serverIPAddress = null;

            try {
                if (!IPAddress.TryParse(serverNameOrURL, out serverIPAddress))
                {
                    serverHostEntry = Dns.GetHostEntry(serverNameOrURL);
                    if (serverHostEntry != null && serverHostEntry.AddressList != null && serverHostEntry.AddressList.Length > 0)
                    {
                        if (serverHostEntry.AddressList.Length == 1)
                        {
                            serverIPAddress = serverHostEntry.AddressList[0];
                            resolved = true;
                        }
                        else
                        {
                            foreach (IPAddress address in serverHostEntry.AddressList)
                            {
                                if (address.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    serverIPAddress = address;
                                    resolved = true;
                                    break;
                                }
                            }
                        }
                    }
                } else
                {
                    resolved = true;
                }
            } catch(Exception e) {
                // A lookup that throws, for instance on an unknown host or a null name, is logged
                // and reported as unresolved.
                Debug.LogError("[RAPIChat.GetResolvedConnectionIPAddress] " + e.ToString());
            } finally {
                // Assigning in finally sets the out parameter on every path, the exception path
                // included, as C# requires before returning.
                resolvedIPAddress = serverIPAddress;
            }
            return resolved;
        }
    }
}

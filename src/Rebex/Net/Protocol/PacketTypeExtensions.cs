/*
 * Classifies transport message type codes in three ways: whether a code is known, its protocol
 * name for display, and a numeric category. The three switches list overlapping but not identical
 * sets, so a code can be known and still fall back to the generic name.
 */
using System;
using Rebex;
using Rebex.Net;

namespace Rebex.Net.Protocol
{
	internal static class PacketTypeExtensions
	{
		/// <summary>
		/// Unlike the other two members this is not an extension method, so it is called as
		/// PacketTypeExtensions.IsKnown(type).
		/// </summary>
		public static bool IsKnown(PacketType type)
		{
			switch (type)
			{
			// The listed codes return true at once without touching the enum metadata.
			case PacketType.Disconnect:
			case PacketType.Ignore:
			case PacketType.Unimplemented:
			case PacketType.Debug:
			case PacketType.ServiceRequest:
			case PacketType.ServiceAccept:
			case PacketType.ExtInfo:
			case PacketType.KexInit:
			case PacketType.NewKeys:
			case PacketType.KexDhInit:
			case PacketType.KexDhReply:
			case PacketType.KexDhGexInit:
			case PacketType.KexDhGexReply:
			case PacketType.KexDhGexRequest:
			case PacketType.KexGssGroupRequest:
			case PacketType.KexGssGroup:
			case PacketType.UserAuthRequest:
			case PacketType.UserAuthFailure:
			case PacketType.UserAuthSuccess:
			case PacketType.UserAuthBanner:
			case PacketType.UserAuthInfoRequest:
			case PacketType.UserAuthInfoResponse:
			case PacketType.UserAuthGssapiExchangeComplete:
			case PacketType.UserAuthGssapiError:
			case PacketType.UserAuthGssapiErrorToken:
			case PacketType.UserAuthGssapiMic:
			case PacketType.GlobalRequest:
			case PacketType.RequestSuccess:
			case PacketType.RequestFailure:
			case PacketType.ChannelOpen:
			case PacketType.ChannelOpenConfirmation:
			case PacketType.ChannelOpenFailure:
			case PacketType.ChannelWindowAdjust:
			case PacketType.ChannelData:
			case PacketType.ChannelExtendedData:
			case PacketType.ChannelEof:
			case PacketType.ChannelClose:
			case PacketType.ChannelRequest:
			case PacketType.ChannelSuccess:
			case PacketType.ChannelFailure:
				return true;
			}
			// Any other code is accepted only if it is a defined member of PacketType, so an
			// integer cast to PacketType that has no named member is reported unknown.
			return Enum.IsDefined(typeof(PacketType), type);
		}

		/// <summary>
		/// Returns the SSH_MSG_ name for the listed codes. Other codes fall to the default,
		/// including group-exchange, GSSAPI, user-auth info-request and the GSSAPI user-auth codes.
		/// </summary>
		public static string GetProtocolName(this PacketType value)
		{
			switch (value)
			{
			case PacketType.Disconnect:
				return "SSH_MSG_DISCONNECT";
			case PacketType.Ignore:
				return "SSH_MSG_IGNORE";
			case PacketType.Unimplemented:
				return "SSH_MSG_UNIMPLEMENTED";
			case PacketType.Debug:
				return "SSH_MSG_DEBUG";
			case PacketType.ServiceRequest:
				return "SSH_MSG_SERVICE_REQUEST";
			case PacketType.ServiceAccept:
				return "SSH_MSG_SERVICE_ACCEPT";
			case PacketType.ExtInfo:
				return "SSH_MSG_EXT_INFO";
			case PacketType.KexInit:
				return "SSH_MSG_KEXINIT";
			case PacketType.NewKeys:
				return "SSH_MSG_NEWKEYS";
			case PacketType.KexDhInit:
				return "SSH_MSG_KEXDH_INIT";
			case PacketType.KexDhReply:
				return "SSH_MSG_KEXDH_REPLY";
			case PacketType.UserAuthRequest:
				return "SSH_MSG_USERAUTH_REQUEST";
			case PacketType.UserAuthFailure:
				return "SSH_MSG_USERAUTH_FAILURE";
			case PacketType.UserAuthSuccess:
				return "SSH_MSG_USERAUTH_SUCCESS";
			case PacketType.UserAuthBanner:
				return "SSH_MSG_USERAUTH_BANNER";
			case PacketType.UserAuthInfoResponse:
				return "SSH_MSG_USERAUTH_INFO_RESPONSE";
			case PacketType.GlobalRequest:
				return "SSH_MSG_GLOBAL_REQUEST";
			case PacketType.RequestSuccess:
				return "SSH_MSG_REQUEST_SUCCESS";
			case PacketType.RequestFailure:
				return "SSH_MSG_REQUEST_FAILURE";
			case PacketType.ChannelOpen:
				return "SSH_MSG_CHANNEL_OPEN";
			case PacketType.ChannelOpenConfirmation:
				return "SSH_MSG_CHANNEL_OPEN_CONFIRMATION";
			case PacketType.ChannelOpenFailure:
				return "SSH_MSG_CHANNEL_OPEN_FAILURE";
			case PacketType.ChannelWindowAdjust:
				return "SSH_MSG_CHANNEL_WINDOW_ADJUST";
			case PacketType.ChannelData:
				return "SSH_MSG_CHANNEL_DATA";
			case PacketType.ChannelExtendedData:
				return "SSH_MSG_CHANNEL_EXTENDED_DATA";
			case PacketType.ChannelEof:
				return "SSH_MSG_CHANNEL_EOF";
			case PacketType.ChannelClose:
				return "SSH_MSG_CHANNEL_CLOSE";
			case PacketType.ChannelRequest:
				return "SSH_MSG_CHANNEL_REQUEST";
			case PacketType.ChannelSuccess:
				return "SSH_MSG_CHANNEL_SUCCESS";
			case PacketType.ChannelFailure:
				return "SSH_MSG_CHANNEL_FAILURE";
			// The default appends the decimal code with no separator; for example, a value of 200
			// gives SSH_MSG_PACKET200.
			default:
				return "SSH_MSG_PACKET" + ((int)value).ToString();
			}
		}

		/// <summary>
		/// Groups the listed codes into categories 1 to 10, with 7 unused. Codes not listed fall to
		/// the value divided by ten.
		/// </summary>
		public static int GetCategory(this PacketType value)
		{
			switch (value)
			{
			// Category 1 covers the general transport messages, including ExtInfo.
			case PacketType.Disconnect:
			case PacketType.Ignore:
			case PacketType.Unimplemented:
			case PacketType.Debug:
			case PacketType.ServiceRequest:
			case PacketType.ServiceAccept:
			case PacketType.ExtInfo:
				return 1;
			// Algorithm negotiation and key switching share category 2.
			case PacketType.KexInit:
			case PacketType.NewKeys:
				return 2;
			// All plain and group-exchange Diffie-Hellman codes share category 3, while the GSSAPI
			// group codes below get 4.
			case PacketType.KexDhInit:
			case PacketType.KexDhReply:
			case PacketType.KexDhGexInit:
			case PacketType.KexDhGexReply:
			case PacketType.KexDhGexRequest:
				return 3;
			case PacketType.KexGssGroupRequest:
			case PacketType.KexGssGroup:
				return 4;
			// Basic user-auth messages get 5; the info-request and GSSAPI user-auth messages get
			// 6.
			case PacketType.UserAuthRequest:
			case PacketType.UserAuthFailure:
			case PacketType.UserAuthSuccess:
			case PacketType.UserAuthBanner:
				return 5;
			case PacketType.UserAuthInfoRequest:
			case PacketType.UserAuthInfoResponse:
			case PacketType.UserAuthGssapiExchangeComplete:
			case PacketType.UserAuthGssapiError:
			case PacketType.UserAuthGssapiErrorToken:
			case PacketType.UserAuthGssapiMic:
				return 6;
			// Global request and its replies get 8, and the channel messages below get 9.
			case PacketType.GlobalRequest:
			case PacketType.RequestSuccess:
			case PacketType.RequestFailure:
				return 8;
			case PacketType.ChannelOpen:
			case PacketType.ChannelOpenConfirmation:
			case PacketType.ChannelOpenFailure:
			case PacketType.ChannelWindowAdjust:
			case PacketType.ChannelData:
			case PacketType.ChannelExtendedData:
			case PacketType.ChannelEof:
			case PacketType.ChannelClose:
			case PacketType.ChannelRequest:
			case PacketType.ChannelSuccess:
				return 9;
			// ChannelFailure gets its own category, apart from the other channel messages.
			case PacketType.ChannelFailure:
				return 10;
			// Integer division truncates, so code 57 gives 5 and code 9 gives 0.
			default:
				return (int)value / 10;
			}
		}
	}
}

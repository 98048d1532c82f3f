using System;
using System.Collections.Generic;
using com.spring;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using garnotix.units;
using Pomelo.Protobuf;
using SimpleJson;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class NetworkTests : GameTest
	{
		[Fact]
		public void socketClientGetsTheServerListAndPushesThenDisconnects()
		{
			GameObject global = GlobalManager.globalObject;
			Host.Servers.game.playerNames["u1"] = "alice";
			bool connected = false, closed = false;
			int code = 0;
			JsonObject pushed = null;
			Action onClose = () => closed = true;
			MessageManager.addListener("disconnect", onClose);
			SocketClient.addEventListener("onTest", data => pushed = data);
			SocketClient.connet(SocketClient.getIp("gateway.example"), 13012, data => connected = true);
			until(() => connected);
			SocketClient.request("gateway.gatewayHandler.getServerListByUid", (c, data) => {
				code = c;
				DataCache.serverList.parse(data);
			}, "uid", "u1", "qudao", "spring");
			until(() => code != 0);
			Assert.Equal(200, code);
			ServerData server = DataCache.serverList.serverList[0];
			Assert.Equal("alice", server.playerName);
			Assert.Equal(13012, server.clientPort);
			JsonObject msg = new JsonObject();
			msg["n"] = 7;
			Host.Servers.game.push("onTest", msg);
			until(() => pushed != null);
			Assert.Equal(7L, pushed["n"]);
			SocketClient.disconnect();
			until(() => closed);
			MessageManager.removeListener("disconnect", onClose);
			SocketClient.removerAllListener();
		}

		[Fact]
		public void protobufRoundTripsNestedAndRepeatedFields()
		{
			JsonObject protos = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(
				"{\"area.test\":{\"required uint32 id\":1,\"optional sint32 hp\":2,\"optional string name\":3,\"optional double rate\":4," +
				"\"repeated uint32 ids\":5,\"repeated Item items\":6,\"message Item\":{\"required string kind\":1,\"optional uint32 n\":2}}}");
			Protobuf pb = new Protobuf(protos, protos);
			JsonObject msg = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(
				"{\"id\":300,\"hp\":-2,\"name\":\"剑\",\"rate\":0.5,\"ids\":[1,2,300],\"items\":[{\"kind\":\"a\",\"n\":1},{\"kind\":\"b\"}]}");
			JsonObject back = pb.decode("area.test", pb.encode("area.test", msg));
			Assert.Equal(msg.ToString(), back.ToString());
			int length;
			Assert.Equal(300u, Decoder.decodeUInt32(0, new byte[] { 0xAC, 0x02 }, out length));
			Assert.Equal(2, length);
		}
	}
}

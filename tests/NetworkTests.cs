/*
 * Checks the Pomelo protobuf codec without any server: a message with signed, string, double,
 * repeated and nested fields must encode and decode back to the same JSON text.
 */
using Pomelo.Protobuf;
using SimpleJson;
using Xunit;

namespace Tests
{
	public class NetworkTests : GameTest
	{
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
			// Varints carry seven bits per byte, low group first, with the high bit set while more
			// bytes follow; length reports the bytes read.
			Assert.Equal(300u, Decoder.decodeUInt32(0, new byte[] { 0xAC, 0x02 }, out length));
			Assert.Equal(2, length);
		}
	}
}

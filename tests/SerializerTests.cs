/*
 * Round-trips project types through Serializer.Serialize and Serializer.Deserialize and checks
 * that field values and value types come back unchanged. It also checks that deserializing a type
 * outside the serializer's accepted set throws SerializationException.
 */
namespace Tests
{
    using System;
    using System.Collections;
    using System.Runtime.Serialization;

    using ClientServerCommuns;
    using ClientServerCommuns.Enums;
    using ClientServerCommuns.Serializable;

    using Xunit;

    public class SerializerTests
    {
        [Fact]
        public void RoundTripKeepsTheProjectsTypes()
        {
            // The fields set here are those asserted below. Position is compared as a short, so
            // its type must survive the round trip as well as its value.
            var player = new BasePlayer(3) { GameAmount = 500, Position = 2, Status = ActivePlayerStatus.CurrentPlayer, Card1 = 12 };
            var back = (BasePlayer)Serializer.Deserialize(Serializer.Serialize(player));
            Assert.Equal(3, back.ActorNr);
            Assert.Equal(500, back.GameAmount);
            Assert.Equal((short)2, back.Position);
            Assert.Equal(ActivePlayerStatus.CurrentPlayer, back.Status);
            Assert.Equal(12, back.Card1);

            var winners = new Winners { WinnersId = new Hashtable { { 1, 200L } } };
            var winnersBack = (Winners)Serializer.Deserialize(Serializer.Serialize(winners));
            // The lookup uses the int key 1, and the expected value is the boxed long 200L. This
            // passes only if the key is still an int and the value is still a long after the round
            // trip.
            Assert.Equal(200L, winnersBack.WinnersId[1]);

            var properties = new CustomGameProperties { GameType = GameType.Tounament, CaveId = 2 };
            properties.PokerPlayers.Add(7);
            // Assert.Equal compares the whole object here. It passes only if CustomGameProperties
            // equality treats the deserialized copy, including the PokerPlayers entry, as equal.
            Assert.Equal(properties, Serializer.Deserialize(Serializer.Serialize(properties)));
        }

        [Fact]
        public void TypeOutsideTheAllowedSetIsRefused()
        {
            // Serializing the Uri succeeds; only deserializing it is refused.
            var data = Serializer.Serialize(new Uri("http://127.0.0.1/"));
            Assert.Throws<SerializationException>(() => Serializer.Deserialize(data));
        }
    }
}

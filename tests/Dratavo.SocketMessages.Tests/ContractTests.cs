/*
 * Checks how contracts derive their message type and flags. It also tests round trips through
 * binary messages with and without encryption, JSON wrapping, and serialization through a protobuf
 * model the caller can set.
 */
using System;
using System.Text;
using Dratavo.MurmurHash;
using ProtoBuf.Meta;
using Xunit;

namespace Dratavo.SocketMessages.Tests {
    public class ContractTests {
        /// <summary>
        /// Reproduces the type hash: ASCII bytes, seed 1, with the unsigned result cast to int to
        /// match the expected values.
        /// </summary>
        static int Hash(string text) {
            var bytes = Encoding.ASCII.GetBytes(text);
            return (int)MurmurHash2.GetHashCode(ref bytes, bytes.Length, 1);
        }

        [Fact]
        public void MessageTypeIsMurmurHash2OfTheNameAndFlagsFollowTheAttributes() {
            Assert.Equal(-1408634713, Contract<Handshake>.MessageType);
            Assert.Equal(618860664, Contract<TestContract>.MessageType);
            Assert.Equal(-1556567594, Contract<ConnectContract>.MessageType);
            // Equal to Handshake's value because the ServiceContract attribute names it
            // "Handshake", so the class name doesn't decide the hash.
            Assert.Equal(-1408634713, Contract<RenamedHandshake>.MessageType);
            // "abcde" runs one 4-byte block plus a one-byte tail, while "abc" runs only the
            // three-byte tail, so both tail paths are pinned.
            Assert.Equal(-825729666, Hash("abcde"));
            Assert.Equal(1621425345, Hash("abc"));

            Assert.True(Contract<Handshake>.IsSerialized);
            Assert.False(Contract<Handshake>.IsEncrypted);
            Assert.True(Contract<SecretContract>.IsEncrypted);
            Assert.False(Contract<TextContract>.IsSerialized);
        }

        [Fact]
        public void ToMessageAndFromMessageRoundTrip() {
            var message = new TestContract { Message = new byte[] { 1, 2, 3 } }.ToMessage(7);

            Assert.Equal(Contract<TestContract>.MessageType, message.Header.MessageType);
            Assert.True(message.Header.IsSerialized);
            Assert.Equal(new byte[] { 1, 2, 3 }, TestContract.FromMessage(message).Message);
        }

        [Fact]
        public void EmptyBodyThrows() {
            // With no SessionID the body is empty, and ToMessage rejects it.
            Assert.Throws<InvalidOperationException>(() => new ConnectContract().ToMessage());
        }

        [Fact]
        public void EncryptedContractDiffersFromPlainAndRoundTrips() {
            var algorithm = new CallerSocket().EncryptionAlgorithm;
            var contract = new SecretContract { Secret = "hidden" };

            var plain = contract.ToMessage().GetBody();
            var encrypted = contract.ToMessage(0, algorithm);

            Assert.NotEqual(plain, encrypted.GetBody());
            // Two encryptions of the same contract must differ, so the output isn't a fixed
            // function of the plaintext.
            Assert.NotEqual(encrypted.GetBody(), contract.ToMessage(0, algorithm).GetBody());
            Assert.Equal("hidden", SecretContract.FromMessage(encrypted, algorithm).Secret);
        }

        [Fact]
        public void ToJsonMessageWrapsTypeIdAndBody() {
            var json = new ConnectContract { SessionID = "abc" }.ToJsonMessage();

            Assert.Equal("{\"TypeID\":-1556567594,\"Body\":{\"SessionID\":\"abc\"}}", json);
        }

        [Fact]
        public void SerializerGoesThroughTheCallersModel() {
            Assert.Same(RuntimeTypeModel.Default, ContractSerializer.Model);
            var model = RuntimeTypeModel.Create();
            // Maps field number 2 to Signal, so the body is the tag (2 << 3) | 0 = 0x10 followed
            // by the varint 1 for true.
            model.Add(typeof(Handshake), false).Add(2, "Signal");
            ContractSerializer.Model = model;
            try {
                var message = new Handshake().ToMessage();

                Assert.Equal(new byte[] { 0x10, 1 }, message.GetBody());
                Assert.True(Handshake.FromMessage(message).Signal);
            } finally {
                // Cleared in finally, even on failure, since the static model would otherwise
                // reach other tests.
                ContractSerializer.Model = null;
            }
        }
    }
}

/*
 * Checks the small utilities under the network layer: random key bytes with the SimpleEncryptor
 * and SimpleDecryptor pair, IpAddres parsing, binary round trip and comparison, and NetUtils port
 * search with the endpoint text of ClientInfo and SocksProxy. The port test opens a real loopback
 * listener and connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using FenteFen;
using Xunit;

namespace Tests.FenteFen
{
	using Assert = Xunit.Assert;

	public class CipherAndAddressTests
	{
		[Fact]
		public void WhatTheEncryptorEncryptsTheDecryptorWithTheSameKeyRestores()
		{
			// With true, 16 random bytes come back as 17, led by the count 16; two draws must
			// differ and a count of 256 must throw.
			byte[] key = EncryptionUtils.GetRandomBytes(16, true);
			Assert.Equal(17, key.Length);
			Assert.Equal(16, key[0]);
			Assert.NotEqual(key, EncryptionUtils.GetRandomBytes(16, true));
			Assert.Throws<ArgumentException>(() => EncryptionUtils.GetRandomBytes(256, true));

			// The text holds a NUL and a non-ASCII character, so zero and multi-byte UTF-8 values
			// must survive the round trip.
			byte[] message = Encoding.UTF8.GetBytes("meet at the arena, bring 0 and 255: \0\u00ff");
			byte[] secret = new SimpleEncryptor(key).DoBytes(message);
			Assert.NotEqual(message, secret);
			Assert.Equal(message, new SimpleDecryptor(key).DoBytes(secret));
			// A fresh 16-byte key without the count prefix must not restore the plain bytes.
			Assert.NotEqual(message, new SimpleDecryptor(EncryptionUtils.GetRandomBytes(16, false)).DoBytes(secret));
		}

		[Fact]
		public void AddressesParseFormatSerializeAndCompare()
		{
			var ip = IpAddres.Parse("10.0.200.7");
			Assert.Equal("10.0.200.7", (string)ip);
			// A three-part address, a part above 255 and null all fail to parse instead of
			// throwing.
			Assert.False(IpAddres.TryParse("10.0.200", out _));
			Assert.False(IpAddres.TryParse("10.0.200.300", out _));
			Assert.False(IpAddres.TryParse(null, out _));
			Assert.True(IpAddres.TryParse("127.0.0.1", out var local));

			var stream = new MemoryStream();
			// WriteTo puts the four parts in text order, one byte each, and ReadFrom reads them
			// back.
			ip.WriteTo(new BinaryWriter(stream));
			Assert.Equal(new byte[] { 10, 0, 200, 7 }, stream.ToArray());
			stream.Position = 0;
			var read = new IpAddres();
			read.ReadFrom(new BinaryReader(stream));

			var comparer = new IpAddresComparer();
			Assert.True(comparer.Equals(ip, read));
			Assert.True(comparer.Equals(IpAddres.Localhost, local));
			Assert.False(comparer.Equals(ip, local));
			// With the comparer, the address read back finds the entry stored under the original;
			// default equality matches them too.
			var pings = new Dictionary<IpAddres, int>(comparer) { { ip, 30 } };
			Assert.Equal(30, pings[read]);
			Assert.Equal(ip, read);
			Assert.NotEqual(ip, local);
			Assert.Equal("0.0.0.0", new IpAddres().ToString());
		}

		[Fact]
		public void NetUtilsFindFreePortsAndDescribeEndpoints()
		{
			int port = NetUtils.GetFreePort();
			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			// With port held by the listener, a search from port to port + 50 must give another
			// port, and a range holding only port gives -1.
			Assert.NotEqual(port, NetUtils.GetFreePort(port, port + 50));
			Assert.Equal(-1, NetUtils.GetFreePort(port, port));

			using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
			{
				socket.Connect(IPAddress.Loopback, port);
				var client = new ClientInfo(socket, false);
				Assert.Equal(("127.0.0.1", port), (client.RemoteIpAddres(), client.RemotePort()));
				Assert.Equal("[127.0.0.1:" + port + "]", client.RemoteInfo());
				Assert.Equal("127.0.0.1", client.LocalIpAddres());
			}
			listener.Stop();
			Assert.Equal(Environment.Is64BitOperatingSystem, NetUtils.Is64BitPlatform());
			Assert.Equal(IPAddress.Parse("127.0.0.2"), new SocksProxy("127.0.0.2", 1080, "user", "secret").host);
		}
	}
}

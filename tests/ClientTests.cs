using System;
using System.IO;
using System.Linq;
using Xunit;

[Collection("service")]
public class ClientTests
{
    private readonly Service service;

    public ClientTests(Service service)
    {
        this.service = service;
    }

    private string[] Received(string folder, string prefix)
    {
        string dir = service.In(folder);
        return Directory.Exists(dir) ? Directory.GetFiles(dir, prefix + "*").OrderByDescending(f => new FileInfo(f).Length).ToArray() : new string[0];
    }

    [Fact]
    public void FirstRunTestsRegistersChecksInAndUploads()
    {
        Client client = new Client("A00001");
        File.WriteAllText(client.In("wpsystem.ini"), "[Global]\r\nPrinter=none\r\n");
        byte[] big = Enumerable.Range(0, 65000).Select(i => (byte)(i * 7)).ToArray();
        File.WriteAllBytes(client.In("send/1.obrazo"), big);
        File.WriteAllText(client.In("send/2.obrazo"), "small");
        string log = client.Run();
        Assert.Contains("Connection Test Successful", log);
        string user = File.ReadAllLines(client.In("worldpro.ini")).Single(l => l.StartsWith("User=")).Substring(5);
        Assert.Contains("NewUser for account A00001 is " + user, log);
        Assert.Contains("Check In succesful for account A00001", log);
        Assert.Contains("\tA00001\tE\t" + user + "\t2.5\t42\t1.0.0.0", File.ReadAllText(service.In("checkins.txt")));
        Assert.Equal(File.ReadAllText(client.In("wpsystem.ini")), File.ReadAllText(service.In("wpsystem/" + user + ".ini")));
        Assert.Contains("UPSAccount=A00001", File.ReadAllText(service.In("worldpro/" + user + ".ini")));
        Assert.True(File.Exists(client.In("wpsystem.ini")));
        string[] shipments = Received("mailups", "A00001_");
        Assert.Equal(2, shipments.Length);
        Assert.Equal(big, File.ReadAllBytes(shipments[0]));
        Assert.Equal("small", File.ReadAllText(shipments[1]));
        Assert.Empty(Directory.GetFiles(client.In("send")));
    }

    [Fact]
    public void ShipmentOfExactlyTwoBlocksArrivesWhole()
    {
        Client client = new Client("A00002");
        byte[] data = Enumerable.Range(0, 60000).Select(i => (byte)(i % 251)).ToArray();
        File.WriteAllBytes(client.In("send/1.obrazo"), data);
        client.Run();
        Assert.Equal(data, File.ReadAllBytes(Received("mailups", "A00002_").Single()));
    }

    [Fact]
    public void AccountNotOfSixCharactersSendsNothing()
    {
        Client client = new Client("A0003", "A0003001");
        File.WriteAllText(client.In("send/1.obrazo"), "shipment");
        Assert.Contains("Invalid Shipper in worldpro.ini", client.Run());
        Assert.Empty(Received("mailups", "A0003"));
        Assert.True(File.Exists(client.In("send/1.obrazo")));
    }

    [Fact]
    public void CheckInOfAnUnknownUserFails()
    {
        Client client = new Client("A00004", "A00004999");
        Assert.Contains("CheckIn() failed account A00004 user A00004999", client.Run());
    }

    [Fact]
    public void ImportFlagEndsByItselfAndSendsNothing()
    {
        Client client = new Client("A00005", "A00005001");
        File.WriteAllText(client.In("send/a.obrazo"), "shipment");
        Assert.Equal("", client.Run("/i"));
        Assert.Empty(Received("mailups", "A00005_"));
        Assert.True(File.Exists(client.In("send/a.obrazo")));
    }

    private string Offer(string user, string name, byte[] data)
    {
        string outbox = service.In("outbox/" + user);
        Directory.CreateDirectory(outbox);
        File.WriteAllBytes(Path.Combine(outbox, name), data);
        return outbox;
    }

    [Fact]
    public void DownloadWithoutPromptReceivesEveryOfferedFile()
    {
        Client client = new Client("A00006", "A00006001");
        byte[] big = Enumerable.Range(0, 70000).Select(i => (byte)(i * 13)).ToArray();
        Offer("A00006001", "big.dat", big);
        string outbox = Offer("A00006001", "small.txt", new byte[] { 1, 2, 3 });
        Assert.Contains("Downloaded 2 files", client.Run());
        Assert.Equal(big, File.ReadAllBytes(client.In("Recv/big.dat")));
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(client.In("Recv/small.txt")));
        Assert.Empty(Directory.GetFiles(outbox));
        Assert.Contains("[ODTRIGGER]\r\nDate=" + DateTime.Now.AddDays(1).ToString("yyyyMMdd") + "\r\nRandom=-1\r\nOffset=0\r\n",
            File.ReadAllText(client.In("worldpro.ini")));
    }

    [Fact]
    public void UnansweredPromptExitsAndDownloadsNothing()
    {
        Client client = new Client("A00007", "A00007001", 0);
        string outbox = Offer("A00007001", "small.txt", new byte[] { 1 });
        string log = client.Run();
        Assert.Contains("User Failed to Respond", log);
        Assert.DoesNotContain("Downloaded", log);
        Assert.Single(Directory.GetFiles(outbox));
        Assert.Empty(Directory.GetFiles(client.In("Recv")));
    }
}

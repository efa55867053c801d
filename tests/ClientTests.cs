using System.IO;
using Xunit;

public class ClientTests
{
    [Fact]
    public void ImportFlagEndsByItselfAndSendsNothing()
    {
        Client client = new Client("A1B2C3");
        File.WriteAllText(client.In("send/a.obrazo"), "shipment");
        Assert.Equal("", client.Run("/i"));
        Assert.True(File.Exists(client.In("send/a.obrazo")));
    }
}

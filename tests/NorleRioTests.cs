using System.IO;
using System.Text;
using NorleRio;
using Xunit;

public class NorleRioTests
{
    [Fact]
    public void Crc16CcittGivesTheCheckValue()
    {
        byte[] data = Encoding.ASCII.GetBytes("x123456789");
        Assert.Equal(0x29B1, CRC16.CRC16_ccitt(data, 1, 9));
    }

    [Fact]
    public void IniFileReadsAndWritesThroughTheKernel32StandIn()
    {
        string fn = Path.GetTempFileName();
        File.WriteAllText(fn, "; settings\r\n[Shipper Information]\r\nUPSAccount = A1B2C3\r\n\r\n[ASYNC]\r\nUser=old\r\nMailboxID=7\r\n");
        INIFile ini = new INIFile(fn);
        Assert.Equal("", ini.Read("ASYNC", "Missing"));
        Assert.Equal("", ini.Read("Missing", "User"));
        Assert.Equal("A1B2C3", ini.Read("shipper information", "upsaccount"));
        ini.Write("async", "USER", "newuser1");
        ini.Write("Shipper Information", "Mode", "1");
        ini.Write("ODTRIGGER", "Date", "20261214");
        Assert.Equal("; settings\r\n[Shipper Information]\r\nUPSAccount = A1B2C3\r\nMode=1\r\n\r\n[ASYNC]\r\nUSER=newuser1\r\nMailboxID=7\r\n[ODTRIGGER]\r\nDate=20261214\r\n",
            File.ReadAllText(fn));
        Assert.Equal("newuser1", ini.Read("ASYNC", "User"));
        Assert.Equal("", new INIFile(fn + ".none").Read("ASYNC", "User"));
        File.Delete(fn);
    }
}

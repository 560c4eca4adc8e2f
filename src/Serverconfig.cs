/*
 * Plain data row giving a server entry's id, IP address and port.
 */
using System.Xml.Serialization;


public class Serverconfig
{
    public int id;
    public string ip;
    public int port;
}

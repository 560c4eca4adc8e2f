using System.Xml.Serialization;

public class DataName
{
    public int id;  //  名字标记
    public string prefix;   //  前缀
    public string middle;   //  中缀
    public string suffix;   //  后缀

}

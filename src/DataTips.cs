/*
 * Plain data row holding a tip id and its text.
 */
using System.Xml.Serialization;

public class DataTips
{
    public int id;  //  TIPS-ID
    public string tips; //  描述

}

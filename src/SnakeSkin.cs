/*
 * Plain data row for one snake skin: picture names for head, eye, body and tail, three color and
 * picture pairs, a first color, numeric settings and a loopType array.
 */
using System.Xml.Serialization;

public class SnakeSkin
{
    public int skinid;
    public string picture_head;
    public string picture_eye;
    public string picture_Body;
    public string picture_tail;
    public float tailRetract;
    public string color_one;
    public string picture_one;
    public string color_two;
    public string picture_two;
    public string color_three;
    public string picture_three;
    public string first_color;
    public int length;	
    public int shadow_interval;
    public int range;
    public int[] loopType;
    public string use_picture;
}

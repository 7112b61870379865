/*
 * Draws a four-character code as an 80×25 PNG, sends it uncached, and stores the same text in
 * Session["CheckCode"], where the login page reads and removes it. The characters are picked with
 * the cryptographic NextSecure. Noise lines, fonts and colours use System.Random, since they only
 * affect appearance.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

public partial class CYREREL_Admin_ValidCode : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string CheckCode = string.Empty;
        Color[] ColorArray = { Color.FromArgb(124, 181, 236), Color.FromArgb(67, 67, 72) };//随机颜色的数组
        //随机生成一些字体类型
        string[] FontName = { "Times New Roman", "MS Mincho", "Book Antiqua", "Gungsuh", "PMingLiU", "Impact" };

        //验证码可选字符
        char[] character = { '2', '3', '4', '5', '6', '8', '9',
            'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'J', 'K', 'L', 
            'M', 'N', 'P', 'R', 'S', 'T', 'W', 'X', 'Y'};

        Random Rnd = new Random();

        //生成验证码字串   
        for (int i = 0; i < 4; i++)
        {
            // The set has 27 entries, so each pick is NextSecure(27), giving an index from 0 to
            // 26.
            CheckCode += character[NextSecure(character.Length)];
        }

        //定义一个Bitmap对象，指定长和宽(这里决定了验证码的大小)
        Bitmap bitmap = new Bitmap(80, 25);

        //定义一个画布
        Graphics g = Graphics.FromImage(bitmap);

        //填充整个画布
        g.Clear(Color.FromArgb(226, 226, 226));

        //画干扰线
        for (int i = 0; i < 5; i++)
        {
            //起点
            int x1 = Rnd.Next(100);
            // Coordinates range up to 99 and 39, beyond the 80×25 bitmap, so parts of lines fall
            // outside it and are clipped.
            int y1 = Rnd.Next(40);

            //终点
            int x2 = Rnd.Next(100);
            int y2 = Rnd.Next(40);

            //随机一种颜色
            Color clr = ColorArray[Rnd.Next(ColorArray.Length)];
            using (Pen pen = new Pen(clr)) g.DrawLine(pen, x1, y1, x2, y2);
        }

        //写入验证码
        for (int i = 0; i < CheckCode.Length; i++)
        {
            //随机取字体
            string fontname = FontName[Rnd.Next(FontName.Length)];

            //创建一个字体对象
            Font font = new Font(fontname, 14);//字号大小

            //取一个颜色
            Color clr = ColorArray[Rnd.Next(ColorArray.Length)];

            //在给定位置画出字符串
            using (SolidBrush brush = new SolidBrush(clr)) g.DrawString(CheckCode[i].ToString(), font, brush, i * 15 + 8, 3);
            // Characters sit at x = i*15+8, that is 8, 23, 38 and 53, which keeps all four inside
            // the 80-pixel width.
            font.Dispose();
        }

        Response.Buffer = true;
        // These headers ask browsers and proxies not to reuse an earlier image, which would no
        // longer match the session code.
        Response.ExpiresAbsolute = DateTime.Now.AddMilliseconds(0);
        Response.Expires = 0;
        Response.CacheControl = "no-cache";
        Response.AppendHeader("Pragma", "No-Cache");

        //将图片写入流，并发送到客户端

        MemoryStream stream = new MemoryStream();
        try
        {
            bitmap.Save(stream, ImageFormat.Png);
            Response.ClearContent();
            Response.ContentType = "image/Png";
            Response.BinaryWrite(stream.ToArray());

        }
        finally
        {
            bitmap.Dispose();
            g.Dispose();
        }
        // The code is saved only after the image has been written, replacing any earlier code, so
        // the latest image requested is the one that matches.
        Session["CheckCode"] = CheckCode;

    }

    //安全随机数，取值范围 [0, max)
    private static int NextSecure(int max)
    {
        byte[] buffer = new byte[4];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(buffer);
        }
        // Four random bytes are read as an unsigned integer and reduced modulo max. For example,
        // with max 27 a value of 100 gives 19. max must be positive, or the modulo throws.
        return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)max);
    }
}

/*
 * Helpers for Web Forms pages: alert scripts, cleaned text input, Guid parsing, drop-down filling,
 * and a bar of page-number links. MessageBox registers a JavaScript-escaped startup script under a
 * fresh key, and StaticOper.MessagePop simply forwards to it. markPageNav builds every link
 * through PageLink from the current request's query string, so it must run during a request.
 */
using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CYREREL_Common
{
    /// <summary>
    /// 弹出提示框
    /// </summary>
    public static class MessageBox
    {
        /// <summary>
        /// 弹出提示
        /// </summary>
        public static void Show(Page page, string msg)
        {
            // JavaScriptStringEncode escapes quotes and line breaks, so the message stays inside
            // the single-quoted alert argument.
            Script(page, string.Format("alert('{0}');", HttpUtility.JavaScriptStringEncode(msg)));
        }

        /// <summary>
        /// 弹出提示后跳转到url
        /// </summary>
        public static void ShowAndRedirect(Page page, string msg, string url)
        {
            Script(page, string.Format("alert('{0}');window.location.href='{1}';", HttpUtility.JavaScriptStringEncode(msg), HttpUtility.JavaScriptStringEncode(url)));
        }

        private static void Script(Page page, string script)
        {
            // A new Guid per call gives every script its own key. Without it, a second message on
            // the same page would be ignored as a duplicate of the same type and key.
            page.ClientScript.RegisterStartupScript(page.GetType(), "message" + Guid.NewGuid().ToString("N"), script, true);
        }
    }

    /// <summary>
    /// 页面输入验证
    /// </summary>
    public static class PageValidate
    {
        /// <summary>
        /// 去掉首尾空白和HTML标记，截取为最多maxLength个字符
        /// </summary>
        public static string InputText(string text, int maxLength)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            // Trimming happens before tag removal, so "  <b>hi</b> " becomes "hi". A "<" with no
            // closing ">" is kept as text. The cut to maxLength happens after tags are gone, and a
            // negative maxLength makes Substring throw.
            text = Regex.Replace(text.Trim(), "<[^>]*>", string.Empty);
            return text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }

        /// <summary>
        /// 转换为Guid，无效时返回Guid.Empty
        /// </summary>
        public static Guid isGuid(string text)
        {
            Guid result;
            // Null and malformed text both return Guid.Empty, so callers must test for Guid.Empty
            // rather than catch an exception.
            return Guid.TryParse(text, out result) ? result : Guid.Empty;
        }
    }

    /// <summary>
    /// 页面常用操作
    /// </summary>
    public static class StaticOper
    {
        /// <summary>
        /// 弹出提示
        /// </summary>
        public static void MessagePop(Page page, string msg)
        {
            MessageBox.Show(page, msg);
        }

        /// <summary>
        /// 填充下拉列表：第一列为值，第二列为文字
        /// </summary>
        public static void FillDwList(DataTable dt, DropDownList list, bool addEmpty)
        {
            list.Items.Clear();
            // The optional first item has an empty value, so a list left unselected posts an empty
            // string. Each row uses column 1 as the text and column 0 as the value, so the table
            // needs at least two columns.
            if (addEmpty) list.Items.Add(new ListItem("请选择", string.Empty));
            foreach (DataRow row in dt.Rows)
                list.Items.Add(new ListItem(row[1].ToString(), row[0].ToString()));
        }

        /// <summary>
        /// 生成页码导航(当前页前后各显示2页)
        /// </summary>
        public static void markPageNav(Page page, Literal lit, int recordCount, int pageIndex, int pageSize)
        {
            markPageNav(page, lit, recordCount, pageIndex, pageSize, 2, 2);
        }

        /// <summary>
        /// 生成页码导航：?page=N 链接保留请求的其它查询参数，before/after为当前页前后显示的页数
        /// </summary>
        public static void markPageNav(Page page, Literal lit, int recordCount, int pageIndex, int pageSize, int before, int after)
        {
            // Ceiling division: 45 records at 10 per page give (45+9)/10 = 5 pages. A pageSize of
            // 0 or less gives 0 pages and only the summary text.
            int pageCount = pageSize > 0 ? (recordCount + pageSize - 1) / pageSize : 0;
            StringBuilder nav = new StringBuilder();
            nav.AppendFormat("共{0}条记录 第{1}/{2}页 ", recordCount, pageIndex, pageCount);
            if (pageCount > 1)
            {
                if (pageIndex > 1) nav.Append(PageLink(page, 1, "首页")).Append(PageLink(page, pageIndex - 1, "上一页"));
                // With the default window of 2, page 5 of 8 shows 3 to 7, and page 1 shows only 1
                // to 3 because the range is clipped at 1 and at pageCount. The current page is a
                // plain span rather than a link.
                for (int i = Math.Max(1, pageIndex - before); i <= Math.Min(pageCount, pageIndex + after); i++)
                    nav.Append(i == pageIndex ? string.Format("<span>{0}</span> ", i) : PageLink(page, i, i.ToString()));
                if (pageIndex < pageCount) nav.Append(PageLink(page, pageIndex + 1, "下一页")).Append(PageLink(page, pageCount, "尾页"));
            }
            lit.Text = nav.ToString();
        }

        private static string PageLink(Page page, int index, string text)
        {
            // The query string is reparsed for each link and only page is replaced, so filters in
            // other parameters carry over. The href is attribute-encoded, but the link text is
            // inserted as given.
            var query = HttpUtility.ParseQueryString(page.Request.Url.Query);
            query["page"] = index.ToString();
            return string.Format("<a href=\"?{0}\">{1}</a> ", HttpUtility.HtmlAttributeEncode(query.ToString()), text);
        }
    }
}

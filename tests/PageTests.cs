using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// The jobs of the pages, over HTTP against the site that "./run.sh test" starts with the sample
// data of db/schema.sql. Each client comes from its own loopback address, since admin_WAPadd lets
// one address add only once in KL_CheckIPTime seconds.
public class PageTests
{
    static int lastAddress = 10;

    /// <summary>
    /// Builds a client whose TCP sockets are bound to the next loopback address before connecting.
    /// The destination still comes from the request, so all relative URLs go to the /myAccount/
    /// folder on port 8080.
    /// </summary>
    static HttpClient Client()
    {
        // Interlocked keeps addresses distinct even when tests run in parallel.
        IPAddress address = IPAddress.Parse("127.0.0." + Interlocked.Increment(ref lastAddress));
        SocketsHttpHandler handler = new SocketsHttpHandler();
        handler.ConnectCallback = async (context, token) =>
        {
            Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            // Port 0 lets the OS pick the local port; only the source address is fixed.
            socket.Bind(new IPEndPoint(address, 0));
            await socket.ConnectAsync(context.DnsEndPoint, token);
            // The stream owns the socket, so disposing the stream closes the connection.
            return new NetworkStream(socket, true);
        };
        return new HttpClient(handler) { BaseAddress = new Uri("http://127.0.0.1:8080/myAccount/") };
    }

    /// <summary>
    /// A "k" followed by the first 10 hex digits of a new GUID, used as a remark tag and search key
    /// unique to one test.
    /// </summary>
    static string Key()
    {
        return "k" + Guid.NewGuid().ToString("N").Substring(0, 10);
    }

    /// <summary>
    /// Returns the URI of the last request sent, which differs from url when the server redirected,
    /// together with the body.
    /// </summary>
    static (Uri url, string html) Open(HttpClient client, string url)
    {
        HttpResponseMessage response = client.GetAsync(url).Result;
        return (response.RequestMessage.RequestUri, response.Content.ReadAsStringAsync().Result);
    }

    /// <summary>
    /// A one-off GET from a fresh client and address.
    /// </summary>
    static string Get(string url)
    {
        return Open(Client(), url).html;
    }

    /// <summary>
    /// Posts the add form and returns the response body. A fresh client per call means repeated
    /// adds in one test are not refused as too fast. The default paytime is in the yyyyMMdd form
    /// the form expects.
    /// </summary>
    static string Add(string sid, string classid, string totype, string money, string remark, string paytime = "20261210")
    {
        return Client().PostAsync("admin_WAPadd.aspx?siteid=1000&classid=" + classid + "&sid=" + sid, new FormUrlEncodedContent(new Dictionary<string, string>
        {
            { "action", "gomod" }, { "totype", totype }, { "money", money }, { "remark", remark }, { "paytime", paytime }
        })).Result.Content.ReadAsStringAsync().Result;
    }

    // WAP list entries: "index. payTime type money remark", and the id in the delete link
    static List<(string text, string id)> Entries(string html)
    {
        // The lazy group stops at the first " <a href", and ";id=" matches the end of the
        // HTML-escaped "&amp;id=" in the delete link.
        return Regex.Matches(html, "<div class=\"entry\">(.*?) <a href=\"[^\"]*;id=(\\d+)").Select(m => (m.Groups[1].Value, m.Groups[2].Value)).ToList();
    }

    static string Sum(string html)
    {
        // Returns an empty string when the page has no sum span.
        return Regex.Match(html, "<span class=\"sum\">([^<]*)<").Groups[1].Value;
    }

    // a postback as a browser sends it: the hidden and text inputs, the selected options, then fields
    static (Uri url, string html) PostBack(HttpClient client, (Uri url, string html) page, params string[] fields)
    {
        // Each hidden input, including any postback state fields, is sent back with its
        // entity-decoded value.
        List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
        // Only inputs whose type attribute comes first are picked up; checkboxes are not
        // collected, so selected rows must be passed in fields.
        foreach (Match m in Regex.Matches(page.html, "<input type=\"(?:hidden|text)\"([^>]*)>"))
        {
            string name = Regex.Match(m.Groups[1].Value, "name=\"([^\"]*)\"").Groups[1].Value;
            string value = Regex.Match(m.Groups[1].Value, "value=\"([^\"]*)\"").Groups[1].Value;
            form.Add(new KeyValuePair<string, string>(name, WebUtility.HtmlDecode(value)));
        }
        foreach (Match m in Regex.Matches(page.html, "<select name=\"(\\w+)\".*?</select>", RegexOptions.Singleline))
        {
            Match selected = Regex.Match(m.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            // Without a selected option the first option is sent, as a browser would.
            if (!selected.Success) selected = Regex.Match(m.Value, "<option value=\"([^\"]*)\"");
            form.Add(new KeyValuePair<string, string>(m.Groups[1].Value, selected.Groups[1].Value));
        }
        // All overridden names are removed before any are added, so a name given twice, such as
        // two row ids under hidHangBiaoShis, is sent twice.
        for (int i = 0; i < fields.Length; i += 2) form.RemoveAll(f => f.Key == fields[i]);
        for (int i = 0; i < fields.Length; i += 2) form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
        // Posts back to the page's own URL; submit buttons are only sent when named in fields.
        HttpResponseMessage response = client.PostAsync(page.url, new FormUrlEncodedContent(form)).Result;
        // Keeps page.url so the result can feed the next PostBack.
        return (page.url, response.Content.ReadAsStringAsync().Result);
    }

    // back-end grid rows: id, site, user, class, type, money, payTime, remark, ischeck
    static List<string[]> Rows(string html)
    {
        // Cells are taken from after the checkbox cell, so index 0 is the row id.
        return Regex.Matches(html, "<td><input type=\"checkbox\" name=\"hidHangBiaoShis\"[^>]*></td>(.*?)</tr>", RegexOptions.Singleline)
            .Select(m => Regex.Matches(m.Groups[1].Value, "<td>(.*?)</td>").Select(c => c.Groups[1].Value).ToArray()).ToList();
    }

    static List<string> AddedIds(string key, int count)
    {
        // Lists sid1003's class 101 entries whose text matches key, and fails the test unless
        // exactly count are found.
        List<string> ids = Entries(Get("book_list.aspx?siteid=1000&classid=101&sid=sid1003&key=" + key)).Select(e => e.id).ToList();
        Assert.Equal(count, ids.Count);
        return ids;
    }

    // the site's open connections to the SQL Server stand-in (port 1433 = 0599)
    static int SqlConnections()
    {
        // In /proc/net/tcp field 2 is the remote address:port in hex, with 0599 being 1433, and
        // field 3 is the state, where 01 means established.
        return File.ReadLines("/proc/net/tcp").Skip(1).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Count(f => f[2].EndsWith(":0599") && f[3] == "01");
    }

    /// <summary>
    /// Adds one income of 7 to class 101 as sid1003 and returns its tag and id.
    /// </summary>
    static (string key, string id) AddOne()
    {
        string key = Key();
        Add("sid1003", "101", "1", "7", key);
        return (key, AddedIds(key, 1)[0]);
    }

    [Fact]
    public void IndexRedirectsTheMemberToOwnEntriesWithTheirSum()
    {
        (Uri url, string html) = Open(Client(), "index.aspx?siteid=1000&classid=101&sid=sid1002");
        // The start page is expected to redirect to book_list.aspx, seen through the final request
        // URI.
        Assert.EndsWith("/myAccount/book_list.aspx", url.AbsolutePath);
        Assert.Equal(new[] { "1. 20261202 支出 <span class=\"money\">-35.5</span> 午饭", "2. 20261201 收入 <span class=\"money\">5000.0</span> 工资" }, Entries(html).Select(e => e.text));
        // 5000.0 income minus 35.5 expense gives 4964.5.
        Assert.Equal("4964.5", Sum(html));
    }

    [Fact]
    public void GuestGetsOnlyTheLoginNotice()
    {
        // Without a sid the list must show the login notice and no entries.
        string html = Get("book_list.aspx?siteid=1000&classid=101");
        Assert.Contains("请先登录", html);
        Assert.DoesNotContain("entry", html);
        // An add with an empty sid must be refused the same way.
        Assert.Contains("请先登录", Add("", "101", "1", "5", "guest"));
    }

    [Fact]
    public void AddedIncomeAndExpenseShowWithTheirSum()
    {
        string key = Key();
        Assert.Contains("记账成功", Add("sid1003", "101", "1", "100.25", key + " 收"));
        Assert.Contains("记账成功", Add("sid1003", "101", "0", "30", key + " 支"));
        string html = Get("book_list.aspx?siteid=1000&classid=101&sid=sid1003&key=" + key);
        List<string> texts = Entries(html).Select(e => e.text).ToList();
        Assert.Equal(2, texts.Count);
        // The newest entry comes first, and expenses show as negative amounts.
        Assert.Contains("支出 <span class=\"money\">-30", texts[0]);
        Assert.Contains("收入 <span class=\"money\">100.25", texts[1]);
        // 100.25 minus 30 gives 70.25.
        Assert.Equal("70.25", Sum(html));
    }

    [Fact]
    public void AddAnswersNullNumAndWaiting()
    {
        // One client and so one source address for every post, so the second successful add meets
        // the wait rule.
        HttpClient client = Client();
        Func<string, string, string> post = (money, paytime) => client.PostAsync("admin_WAPadd.aspx?siteid=1000&classid=101&sid=sid1003", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            { "action", "gomod" }, { "totype", "1" }, { "money", money }, { "remark", "wait" }, { "paytime", paytime }
        })).Result.Content.ReadAsStringAsync().Result;
        // A blank money field counts as empty; negative or non-numeric amounts and dates with
        // other characters count as not numeric.
        Assert.Contains("金额和日期不能为空", post(" ", "20261210"));
        Assert.Contains("金额或日期须是数字", post("1.5x", "20261210"));
        Assert.Contains("金额或日期须是数字", post("-3", "20261210"));
        Assert.Contains("金额或日期须是数字", post("3", "2026-12"));
        Assert.Contains("记账成功", post("3", "20261210"));
        // Only the successful add starts the wait; the refused posts before it do not.
        Assert.Contains("操作太快", post("4", "20261210"));
    }

    [Fact]
    public void BookListFiltersByTypeDateRangeAndKey()
    {
        string key = Key();
        // Three entries on the 1st, 15th and 30th, one income of 10 and two expenses.
        Add("sid1003", "101", "1", "10", key, "20261101");
        Add("sid1003", "101", "0", "20", key, "20261115");
        Add("sid1003", "101", "0", "40", key, "20261130");
        string url = "book_list.aspx?siteid=1000&classid=101&sid=sid1003&key=" + key;
        Assert.Equal(3, Entries(Get(url)).Count);
        // Expenses only: -20 plus -40 gives -60.
        Assert.Equal("-60", Sum(Get(url + "&totype=0")));
        Assert.Equal("10", Sum(Get(url + "&totype=1")));
        // Only the entry dated 20261115 falls between 20261110 and 20261120.
        string html = Get(url + "&starttime=20261110&endtime=20261120");
        Assert.Single(Entries(html));
        Assert.Equal("-20", Sum(html));
        // With only a start date, the entry on 20261130 is the only one from 20261120 on.
        Assert.Equal("-40", Sum(Get(url + "&starttime=20261120")));
        // Another member listing with the same key sees none of sid1003's entries.
        Assert.Empty(Entries(Get("book_list.aspx?siteid=1000&classid=101&sid=sid1002&key=" + key)));
    }

    [Fact]
    public void BookListPagesByTheClassPageSize()
    {
        string key = Key();
        // Four incomes of 1 to 4 in class 102, whose page size the test expects to be 3.
        for (int i = 1; i <= 4; i++) Add("sid1003", "102", "1", i.ToString(), key + " " + i);
        HttpClient client = Client();
        string html = Open(client, "book_list.aspx?siteid=1000&classid=102&sid=sid1003&key=" + key).html;
        Assert.Equal(3, Entries(html).Count);
        Assert.Contains("1/2", html);
        // The link is HTML-escaped in the page, so it is decoded before being followed.
        string next = WebUtility.HtmlDecode(Regex.Match(html, "<a href=\"([^\"]*)\">下一页</a>").Groups[1].Value);
        html = Open(client, next).html;
        // The fourth and oldest entry, amount 1, is alone on page 2.
        Assert.Equal(new[] { "4. 20261210 收入 <span class=\"money\">1</span> " + key + " 1" }, Entries(html).Select(e => e.text));
        Assert.Contains("2/2", html);
        Assert.Contains("上一页", html);
        // A page past the end is shown as the last page.
        html = Get("book_list.aspx?siteid=1000&classid=102&sid=sid1003&page=99&key=" + key);
        Assert.Contains("2/2", html);
        Assert.Single(Entries(html));
        // A quote in starttime must come back URL-encoded in the links, with & written as &amp;.
        Assert.Contains("starttime=x%22y&amp;", Get("admin_userlistWAP.aspx?siteid=1000&classid=102&sid=sid1000&starttime=x\"y&key=" + key));
    }

    [Fact]
    public void MemberDeletesOnlyOwnEntry()
    {
        (string key, string id) = AddOne();
        // A delete by another member is ignored here; the check is that the entry survives.
        Get("admin_WAPdel02.aspx?action=godel&siteid=1000&classid=101&sid=sid1002&id=" + id);
        AddedIds(key, 1);
        Assert.Contains("删除成功", Get("admin_WAPdel02.aspx?action=godel&siteid=1000&classid=101&sid=sid1003&id=" + id));
        AddedIds(key, 0);
    }

    [Fact]
    public void SiteManagerDeletesAnEntryOfTheSite()
    {
        (string key, string id) = AddOne();
        // sid1003 has no right to delete through the site delete page.
        Assert.Contains("没有权限", Get("admin_WAPdel.aspx?action=godel&siteid=1000&classid=102&sid=sid1003&id=" + id));
        // The manager of site 2000 gets the success message, yet the entry of site 1000 stays.
        Assert.Contains("删除成功", Get("admin_WAPdel.aspx?action=godel&siteid=2000&classid=201&sid=sid2000&id=" + id));
        AddedIds(key, 1);
        Assert.Contains("删除成功", Get("admin_WAPdel.aspx?action=godel&siteid=1000&classid=101&sid=sid1000&id=" + id));
        AddedIds(key, 0);
    }

    [Fact]
    public void SuperAdminDeletesAnyEntry()
    {
        (string key, string id) = AddOne();
        // The site 1000 manager is refused on the all-sites delete page, while sid1 can delete
        // from any site and class.
        Assert.Contains("没有权限", Get("admin_WAPdel00.aspx?action=godel&siteid=1000&classid=101&sid=sid1000&id=" + id));
        AddedIds(key, 1);
        Assert.Contains("删除成功", Get("admin_WAPdel00.aspx?action=godel&siteid=2000&classid=0&sid=sid1&id=" + id));
        AddedIds(key, 0);
    }

    [Fact]
    public void SiteListLetsManagersAndTheClassAdminIn()
    {
        Assert.Contains("没有权限", Get("admin_userlistWAP.aspx?siteid=1000&classid=101&sid=sid1003"));
        // sid1002 is refused in class 102 but admitted in class 101.
        Assert.Contains("没有权限", Get("admin_userlistWAP.aspx?siteid=1000&classid=102&sid=sid1002"));
        List<(string text, string id)> entries = Entries(Get("admin_userlistWAP.aspx?siteid=1000&classid=101&sid=sid1002"));
        Assert.NotEmpty(entries);
        Assert.All(entries, e => Assert.Contains("[1000/", e.text));
        string html = Get("admin_userlistWAP.aspx?siteid=1000&classid=101&sid=sid1000&touserid=1002");
        Assert.Equal(2, Entries(html).Count);
        // The same two entries and 4964.5 sum as on sid1002's own list.
        Assert.Equal("4964.5", Sum(html));
    }

    [Fact]
    public void SuperAdminListsAllSitesNarrowedBySiteAndUser()
    {
        Assert.Contains("没有权限", Get("admin_userlistWAP00.aspx?siteid=1000&sid=sid1000"));
        Assert.Single(Entries(Get("admin_userlistWAP00.aspx?siteid=1000&sid=sid1&key=工资")));
        Assert.Single(Entries(Get("admin_userlistWAP00.aspx?siteid=1000&sid=sid1&key=稿费")));
        // Site 2000 holds two entries summing to 733.4.
        string html = Get("admin_userlistWAP00.aspx?siteid=1000&sid=sid1&tositeid=2000");
        Assert.Equal(2, Entries(html).Count);
        Assert.Equal("733.4", Sum(html));
        html = Get("admin_userlistWAP00.aspx?siteid=1000&sid=sid1&touserid=1002&totype=1");
        Assert.Single(Entries(html));
        // User 1002's incomes are just the 5000 entry.
        Assert.Equal("5000", Sum(html));
    }

    [Fact]
    public void WebBackEndListsTheSiteAndItsClasses()
    {
        Assert.Contains("没有权限", Get("index.aspx?action=webAdmin&sid=sid1003"));
        string html = Get("index.aspx?action=webAdmin&sid=sid1001");
        List<string[]> rows = Rows(html);
        Assert.NotEmpty(rows);
        // Every row shown to sid1001 belongs to site 1000, column 1.
        Assert.All(rows, r => Assert.Equal("1000", r[1]));
        string classes = Regex.Match(html, "<select name=\"DropDownList2\".*?</select>", RegexOptions.Singleline).Value;
        // The class drop-down lists the site's classes as id_name.
        Assert.Equal(new[] { "101_家庭账本", "102_个人账本" }, Regex.Matches(classes, ">([^<]+)</option>").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void WebBackEndSearchesByTypeUserClassAndRemark()
    {
        HttpClient client = Client();
        var page = Open(client, "index.aspx?action=webAdmin&sid=sid1001");
        // Each search posts the search button with one filter: type, user, remark or class.
        Assert.All(Rows(PostBack(client, page, "DropDownList3", "1", "bt_DoSearch", "查询").html), r => Assert.Equal("收入", r[4]));
        Assert.All(Rows(PostBack(client, page, "touserid", "1002", "bt_DoSearch", "查询").html), r => Assert.Equal("1002", r[2]));
        Assert.Equal(new[] { "书" }, Rows(PostBack(client, page, "TextBox5", "书", "bt_DoSearch", "查询").html).Select(r => r[7]));
        Assert.All(Rows(PostBack(client, page, "TextBox4", "102", "bt_DoSearch", "查询").html), r => Assert.Equal("102", r[3]));
        // A non-numeric user id gives an empty grid rather than an error.
        Assert.Empty(Rows(PostBack(client, page, "touserid", "x", "bt_DoSearch", "查询").html));
    }

    [Fact]
    public void WebBackEndPagesAndGoesToAPage()
    {
        HttpClient client = Client();
        var page = Open(client, "index.aspx?action=webAdmin&sid=sid1001");
        // Sets the page size to 2 and goes to page 1.
        var small = PostBack(client, page, "tb_page", "1", "tb_pagecount", "2", "bt_go", "转到");
        List<string[]> first = Rows(small.html);
        Assert.Equal(2, first.Count);
        // A postback from the pager control with argument 2 moves to page 2.
        var second = PostBack(client, small, "__EVENTTARGET", "AspNetPager1", "__EVENTARGUMENT", "2");
        Assert.Equal(2, Rows(second.html).Count);
        // Page 2 starts below the last id of page 1, so rows come in descending id order.
        Assert.True(long.Parse(Rows(second.html)[0][0]) < long.Parse(first[1][0]));
        // A non-numeric page number brings back the prompt to enter a number.
        Assert.Contains("请在转到处输入数值", PostBack(client, small, "tb_page", "x", "bt_go", "转到").html);
    }

    [Fact]
    public void WebBackEndSortsByAColumnBothWays()
    {
        HttpClient client = Client();
        var page = Open(client, "index.aspx?action=webAdmin&sid=sid1001");
        // The money header's postback target is found inside its HTML-escaped __doPostBack call.
        string target = Regex.Match(page.html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">金额").Groups[1].Value;
        // The first click on the header sorts by money descending.
        var sorted = PostBack(client, page, "__EVENTTARGET", target);
        List<decimal> money = Rows(sorted.html).Select(r => decimal.Parse(r[5])).ToList();
        Assert.Equal(money.OrderByDescending(m => m), money);
        // Posting from the sorted page clicks the header again and reverses to ascending, with
        // -120 as the lowest amount.
        money = Rows(PostBack(client, sorted, "__EVENTTARGET", target).html).Select(r => decimal.Parse(r[5])).ToList();
        Assert.Equal(money.OrderBy(m => m), money);
        Assert.Equal(-120m, money[0]);
    }

    [Fact]
    public void WebBackEndDeletesTwoRowsAtOnce()
    {
        string key = Key();
        Add("sid1003", "101", "1", "1", key);
        Add("sid1003", "101", "1", "2", key);
        List<string> ids = AddedIds(key, 2);
        HttpClient client = Client();
        var page = Open(client, "index.aspx?action=webAdmin&sid=sid1001");
        // Both ids go under the same field name, one value per selected row.
        string html = PostBack(client, page, "CommandType", "del", "hidHangBiaoShis", ids[0], "hidHangBiaoShis", ids[1]).html;
        Assert.Contains("删除成功", html);
        Assert.DoesNotContain(Rows(html), r => ids.Contains(r[0]));
        AddedIds(key, 0);
        (string kept, string id) = AddOne();
        // Posts with no prior page, so only the given fields are sent; both the member list and
        // the site list must refuse the delete and keep the entry.
        Assert.Contains("没有权限", PostBack(client, (new Uri(client.BaseAddress, "userlist.aspx?sid=sid1003"), ""), "__EVENTTARGET", "", "CommandType", "del", "hidHangBiaoShis", id).html);
        Assert.Contains("没有权限", PostBack(client, (new Uri(client.BaseAddress, "admin_userlist.aspx?sid=sid1001"), ""), "__EVENTTARGET", "", "CommandType", "del", "hidHangBiaoShis", id).html);
        AddedIds(kept, 1);
    }

    [Fact]
    public void WebBackEndChecksForTheSuperAdminOnly()
    {
        string id = AddOne().id;
        HttpClient client = Client();
        var page = Open(client, "index.aspx?action=webAdmin&sid=sid1001");
        // A site manager may not change the check state; only sid1 can, and column 8 shows the
        // result.
        Assert.Contains("没有权限", PostBack(client, page, "CommandType", "uncheck", "hidHangBiaoShis", id).html);
        page = Open(client, "index.aspx?action=webAdmin&sid=sid1");
        Assert.Equal("未审核", Rows(PostBack(client, page, "CommandType", "uncheck", "hidHangBiaoShis", id).html).Single(r => r[0] == id)[8]);
        Assert.Equal("已审核", Rows(PostBack(client, page, "CommandType", "check", "hidHangBiaoShis", id).html).Single(r => r[0] == id)[8]);
    }

    [Fact]
    public void WebBackEndMovesRowsToAnotherClass()
    {
        string key = Key();
        Add("sid1003", "101", "1", "1", key);
        Add("sid1003", "101", "1", "2", key);
        List<string> ids = AddedIds(key, 2);
        HttpClient client = Client();
        var page = Open(client, "index.aspx?action=webAdmin&sid=sid1001");
        // myitem with DropDownList2 moves the selected rows to class 102.
        string html = PostBack(client, page, "CommandType", "myitem", "DropDownList2", "102", "hidHangBiaoShis", ids[0], "hidHangBiaoShis", ids[1]).html;
        Assert.Contains("成功转移：2条记录", html);
        Assert.All(Rows(html).Where(r => ids.Contains(r[0])), r => Assert.Equal("102", r[3]));
        Assert.Equal(2, Rows(html).Count(r => ids.Contains(r[0])));
        // A further move must leave the number of open connections to port 1433 unchanged.
        int open = SqlConnections();
        PostBack(client, page, "CommandType", "myitem", "DropDownList2", "101", "hidHangBiaoShis", ids[0]);
        Assert.Equal(open, SqlConnections());
    }

    [Fact]
    public void AllSitesBackEndSearchesBySiteForTheSuperAdmin()
    {
        // The all-sites back end refuses a site manager.
        Assert.Contains("没有权限", Get("index.aspx?action=webAdmin00&sid=sid1001"));
        HttpClient client = Client();
        var page = Open(client, "index.aspx?action=webAdmin00&sid=sid1");
        Assert.NotEmpty(Rows(page.html));
        // TextBox3 narrows the grid to one site; site 2000 holds just two rows, in this order.
        Assert.All(Rows(PostBack(client, page, "TextBox3", "1000", "bt_DoSearch", "查询").html), r => Assert.Equal("1000", r[1]));
        List<string[]> rows = Rows(PostBack(client, page, "TextBox3", "2000", "bt_DoSearch", "查询").html);
        Assert.Equal(new[] { "车票", "稿费" }, rows.Select(r => r[7]));
    }
}

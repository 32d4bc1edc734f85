/*
 * Screens each incoming ASP.NET request against blocking rules kept in an Access database, all
 * from the Firewall constructor, so creating an instance is the whole check and may end the
 * response. Every query-string, form and cookie value is first tested against the keywords in
 * SQLBlocker; a hit records the client address and its country in IPBlocker and answers 403. The
 * client address is then compared with IPBlocker rows, either exactly or as a class A, B or C
 * range, and the user agent is compared with BOTBlocker names. Each hit gives a 301 to the row's
 * Redirekcija or, when that is empty, a bare 403. Database errors are swallowed, so a lookup that
 * fails lets the request through.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Web.Profile;
using System.Text.RegularExpressions;
using System.Data.OleDb;
using System.Data.SqlClient;

public class Firewall
{
    /// <summary>
    /// Jet 4.0 connection to Firewall.mdb, resolved with Server.MapPath from the site root. Every
    /// method opens and closes its own connection with it. It reads HttpContext.Current when the
    /// instance is built, so the class works only inside a request.
    /// </summary>
    string ConnStr = "Provider=Microsoft.Jet.OLEDB.4.0" + ";Data Source='" + HttpContext.Current.Server.MapPath("/Firewall/Firewall.mdb") + "'" + ";Jet OLEDB:Database Password=YOUR_DB_PASSWORD;";
    /// <summary>
    /// Country name from the IpToCountry lookup. PronadjiZemlju fills it and the new IPBlocker row
    /// stores it; it stays empty unless a keyword hit occurs.
    /// </summary>
    public string Zemlja = string.Empty;
    /// <summary>
    /// Client address, set by CheckInput on a keyword hit (which runs before the constructor sets
    /// it) and by the constructor. BrojPristup and the IPBlocker insert key on it.
    /// </summary>
    public string IPAddr = string.Empty;
    /// <summary>
    /// Text flag that becomes "true" once CheckInput's scan finds the client's address already in
    /// IPBlocker; it decides whether a new row is inserted.
    /// </summary>
    public string Provera = "false";

    public Firewall()
    {
        // Each input value is checked before any address check. A keyword hit ends the response
        // inside CheckInput, and every call reloads the whole SQLBlocker table.
        foreach (string key in HttpContext.Current.Request.QueryString)
        {
            CheckInput(HttpContext.Current.Request.QueryString[key]);
        }
        foreach (string key in HttpContext.Current.Request.Form)
        {
            CheckInput(HttpContext.Current.Request.Form[key]);
        }
        foreach (string key in HttpContext.Current.Request.Cookies)
        {
            CheckInput(HttpContext.Current.Request.Cookies[key].Value);
        }
        // X-Forwarded-For is kept only when present and the request is local. For any remote
        // request REMOTE_ADDR is used, so the header is ignored.
        IPAddr = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
        if (IPAddr == null || !HttpContext.Current.Request.IsLocal) { IPAddr = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"]; }

        if (IPAddr != null && IPAddr.Length != 0)
        {
            // The octets build three patterns: C fixes the client's first three octets, B the
            // first two and A the first. The remaining octets match any decimal from 0 to 255.
            string[] Validate = IPAddr.Split('.');
            if (Validate.Length < 3) { Validate = new string[] { IPAddr, "", "" }; }  // IPv6 and the like: the class patterns then match no row
            string IPClassC = string.Format(@"^{0}\.{1}\.{2}\.([0-9]|[1-9][0-9]|1([0-9][0-9])|2([0-4][0-9]|5[0-5]))$", Regex.Escape(Validate[0]), Regex.Escape(Validate[1]), Regex.Escape(Validate[2]));
            string IPClassB = string.Format(@"^{0}\.{1}\.([0-9]|[1-9][0-9]|1([0-9][0-9])|2([0-4][0-9]|5[0-5]))\.([0-9]|[1-9][0-9]|1([0-9][0-9])|2([0-4][0-9]|5[0-5]))$", Regex.Escape(Validate[0]), Regex.Escape(Validate[1]));
            string IPClassA = string.Format(@"^{0}\.([0-9]|[1-9][0-9]|1([0-9][0-9])|2([0-4][0-9]|5[0-5]))\.([0-9]|[1-9][0-9]|1([0-9][0-9])|2([0-4][0-9]|5[0-5]))\.([0-9]|[1-9][0-9]|1([0-9][0-9])|2([0-4][0-9]|5[0-5]))$", Regex.Escape(Validate[0]));
            Regex regexClassC = new Regex(IPClassC);
            Regex regexClassB = new Regex(IPClassB);
            Regex regexClassA = new Regex(IPClassA);
            try
            {
                OleDbConnection conn = new OleDbConnection(ConnStr);
                // The whole IPBlocker table is loaded into memory, and the connection is closed
                // before any matching.
                OleDbCommand comm = new OleDbCommand("SELECT IPAdresa, Redirekcija FROM IPBlocker", conn);
                OleDbDataAdapter da = new OleDbDataAdapter(comm);
                DataSet ds = new DataSet();
                comm.Connection = conn;
                conn.Open();
                da.Fill(ds);
                conn.Close();
                conn.Dispose();
                // Rows are tried in table order, and the first row that applies decides the
                // response.
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    string adresa = row["IPAdresa"].ToString();
                    string redirect = row["Redirekcija"].ToString();
                    // An exact address match blocks, whatever form the row has.
                    if (adresa == IPAddr)
                    {
                        if (redirect != "")
                        {
                            // Sends a 301 with Location taken from Redirekcija. The hit is counted
                            // before Response.End ends the request.
                            HttpContext.Current.Response.StatusCode = 301;
                            HttpContext.Current.Response.RedirectLocation = redirect;
                            BrojPristup();
                            HttpContext.Current.Response.End();
                        }
                        else
                        {
                            // When Redirekcija is empty, the response is a 403 with no body.
                            HttpContext.Current.Response.StatusCode = 403;
                            HttpContext.Current.Response.SuppressContent = true;
                            BrojPristup();
                            HttpContext.Current.Response.End();
                        }
                        break;
                    }
                    else if (adresa.Split('.').Length < 4) { }  // not a dotted IPv4 row (an IPv6 address): only the exact match applies
                    else if (row["IPAdresa"].ToString().Split('.')[1] == "0" && row["IPAdresa"].ToString().Split('.')[2] == "0" && row["IPAdresa"].ToString().Split('.')[3] == "0")
                    {
                        if (regexClassA.IsMatch(row["IPAdresa"].ToString()))
                        {
                            if (redirect != "")
                            {
                                HttpContext.Current.Response.StatusCode = 301;
                                HttpContext.Current.Response.RedirectLocation = redirect;
                                BrojPristup();
                                HttpContext.Current.Response.End();
                            }
                            else
                            {
                                HttpContext.Current.Response.StatusCode = 403;
                                HttpContext.Current.Response.SuppressContent = true;
                                BrojPristup();
                                HttpContext.Current.Response.End();
                            }
                            break;
                        }
                    }
                    else if (row["IPAdresa"].ToString().Split('.')[2] == "0" && row["IPAdresa"].ToString().Split('.')[3] == "0")
                    {
                        if (regexClassB.IsMatch(row["IPAdresa"].ToString()))
                        {
                            if (redirect != "")
                            {
                                HttpContext.Current.Response.StatusCode = 301;
                                HttpContext.Current.Response.RedirectLocation = redirect;
                                BrojPristup();
                                HttpContext.Current.Response.End();
                            }
                            else
                            {
                                HttpContext.Current.Response.StatusCode = 403;
                                HttpContext.Current.Response.SuppressContent = true;
                                BrojPristup();
                                HttpContext.Current.Response.End();
                            }
                            break;
                        }
                    }
                    else if (row["IPAdresa"].ToString().Split('.')[3] == "0")
                    {
                        if (regexClassC.IsMatch(row["IPAdresa"].ToString()))
                        {
                            if (redirect != "")
                            {
                                HttpContext.Current.Response.StatusCode = 301;
                                HttpContext.Current.Response.RedirectLocation = redirect;
                                BrojPristup();
                                HttpContext.Current.Response.End();
                            }
                            else
                            {
                                HttpContext.Current.Response.StatusCode = 403;
                                HttpContext.Current.Response.SuppressContent = true;
                                BrojPristup();
                                HttpContext.Current.Response.End();
                            }
                            break;
                        }
                    }
                }
            }
            catch { }
            // The bot check runs only after the address check, so an address block takes
            // precedence. Names match as case-sensitive substrings of the user agent.
            string UserAgent = HttpContext.Current.Request.ServerVariables["HTTP_USER_AGENT"];
            if (UserAgent != "")
            {
                try
                {
                    OleDbConnection conn = new OleDbConnection(ConnStr);
                    OleDbCommand comm = new OleDbCommand("SELECT ImeBota, Redirekcija FROM BOTBlocker", conn);
                    OleDbDataAdapter da = new OleDbDataAdapter(comm);
                    DataSet ds = new DataSet();
                    comm.Connection = conn;
                    conn.Open();
                    da.Fill(ds);
                    conn.Close();
                    conn.Dispose();
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        string BotName = row["ImeBota"].ToString();
                        string redirect = row["Redirekcija"].ToString();
                        // Empty names are skipped, because an empty string is contained in every
                        // user agent.
                        if (BotName != "" && UserAgent.Contains(BotName))
                        {
                            try
                            {
                                // Stamps the bot row's Vreme with the current local time as text.
                                // A failure here is ignored and the block still happens. Bot hits
                                // do not call BrojPristup.
                                OleDbConnection conn2 = new OleDbConnection(ConnStr);
                                OleDbCommand comm2 = new OleDbCommand("UPDATE BOTBlocker SET Vreme = ? WHERE ImeBota = ?", conn2);
                                comm2.Parameters.AddWithValue("?", DateTime.Now.ToString());
                                comm2.Parameters.AddWithValue("?", BotName);
                                conn2.Open();
                                comm2.ExecuteNonQuery();
                                conn2.Close();
                                conn2.Dispose();
                            }
                            catch { }
                            if (redirect != "")
                            {
                                HttpContext.Current.Response.StatusCode = 301;
                                HttpContext.Current.Response.RedirectLocation = redirect;
                                HttpContext.Current.Response.End();
                            }
                            else
                            {
                                HttpContext.Current.Response.StatusCode = 403;
                                HttpContext.Current.Response.SuppressContent = true;
                                HttpContext.Current.Response.End();
                            }
                            break;
                        }
                    }
                }
                catch { }
            }
        }
    }

    /// <summary>
    /// Adds one to BrojPokusaja for the row whose IPAdresa equals IPAddr exactly. After a range
    /// match, no row changes unless the client's own address also has a row. Errors are ignored, so
    /// counting never stops the block.
    /// </summary>
    void BrojPristup()
    {
        try
        {
            OleDbConnection conn = new OleDbConnection(ConnStr);
            OleDbCommand comm = new OleDbCommand("UPDATE IPBlocker SET BrojPokusaja = BrojPokusaja + 1 " + " WHERE IPAdresa = ?", conn);
            comm.Parameters.AddWithValue("?", IPAddr);
            conn.Open();
            comm.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        catch { }
    }

    /// <summary>
    /// Tests one input value against every SQLBlocker keyword as a case-insensitive substring. On
    /// the first hit it records the client in IPBlocker and ends the request with 403.
    /// </summary>
    void CheckInput(string parameter)
    {
        try
        {
            OleDbConnection conn = new OleDbConnection(ConnStr);
            OleDbCommand comm = new OleDbCommand("SELECT SQLKomanda FROM SQLBlocker", conn);
            OleDbDataAdapter da = new OleDbDataAdapter(comm);
            DataSet ds = new DataSet();
            comm.Connection = conn;
            conn.Open();
            da.Fill(ds);
            conn.Close();
            conn.Dispose();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                string Keyword = row["SQLKomanda"].ToString();
                if (parameter.IndexOf(Keyword, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // IPAddr is worked out here because the constructor calls this method before
                    // setting it. The same rule applies: the forwarded header is used only for
                    // local requests.
                    IPAddr = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
                    if (IPAddr == null || !HttpContext.Current.Request.IsLocal) { IPAddr = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"]; }
                    if (IPAddr != null && IPAddr.Length != 0)
                    {
                        // Sets Zemlja before the insert that stores it.
                        PronadjiZemlju(IPAddr);
                        try
                        {
                            OleDbConnection conn2 = new OleDbConnection(ConnStr);
                            OleDbCommand comm2 = new OleDbCommand("SELECT IPAdresa FROM IPBlocker", conn2);
                            OleDbDataAdapter da2 = new OleDbDataAdapter(comm2);
                            DataSet ds2 = new DataSet();
                            comm2.Connection = conn2;
                            conn2.Open();
                            da2.Fill(ds2, "IPBlocker");
                            // Provera ends as "true" only if some row equals the address exactly.
                            // Range rows don't count, so an address inside a blocked range still
                            // gets its own row.
                            foreach (DataRow row2 in ds2.Tables[0].Rows)
                            {
                                string adresa2 = row2["IPAdresa"].ToString();
                                if (adresa2 == IPAddr)
                                {
                                    Provera = "true";
                                    break;
                                }
                                else
                                {
                                    Provera = "false";
                                }
                            }
                            if (Provera == "false")
                            {
                                try
                                {
                                    OleDbConnection conn3 = new OleDbConnection(ConnStr);
                                    // New rows start with BrojPokusaja at 0. BrojPristup raises it
                                    // when the constructor later blocks this address.
                                    OleDbCommand comm3 = new OleDbCommand("INSERT INTO IPBlocker (IPAdresa, Vreme, Zemlja, BrojPokusaja) VALUES (?, ?, ?, 0)", conn3);
                                    comm3.Parameters.AddWithValue("?", IPAddr);
                                    comm3.Parameters.AddWithValue("?", DateTime.Now.ToString());
                                    comm3.Parameters.AddWithValue("?", Zemlja);
                                    conn3.Open();
                                    comm3.ExecuteNonQuery();
                                    conn3.Close();
                                    conn3.Dispose();
                                }
                                catch { }
                            }
                            conn2.Close();
                            conn2.Dispose();
                        }
                        catch { }
                    }
                    // The 403 is sent whether or not the address was found or stored.
                    HttpContext.Current.Response.StatusCode = 403;
                    HttpContext.Current.Response.SuppressContent = true;
                    HttpContext.Current.Response.End();
                }
            }
        }
        catch { }
    }

    /// <summary>
    /// Finds the country for a dotted IPv4 address in IpToCountry and stores it in Zemlja; any
    /// other form looks up 0. Errors are not caught in this method.
    /// </summary>
    void PronadjiZemlju(string IPAdresa)
    {
        int i;
        double Num = 0;

        if (IPAdresa.Split('.').Length == 4)
        {
            string[] Address_Array = IPAdresa.Split('.');
            for (i = Address_Array.Length - 1; i >= 0; i--)
            {
                Num += (int.Parse(Address_Array[i]) % 256) * System.Math.Pow(256, 3 - i);
            }
        }

        OleDbConnection conn = new OleDbConnection(ConnStr);
        // Selects every range containing Num, ordered by Country name. The number is passed as
        // text to both placeholders.
        OleDbCommand comm = new OleDbCommand("SELECT Country " + "FROM IpToCountry " + "WHERE IPFrom <= ? AND IPTo >= ? ORDER BY Country", conn);
        comm.Parameters.AddWithValue("?", Num.ToString());
        comm.Parameters.AddWithValue("?", Num.ToString());
        conn.Open();
        DataSet ds = new DataSet();
        OleDbDataAdapter dAdapter = new OleDbDataAdapter();
        dAdapter.SelectCommand = comm;
        dAdapter.Fill(ds, "COUNTRY_NAME");
        // With several matching ranges, the first row not named RESERVED wins; if all of them are
        // RESERVED, Zemlja is RESERVED. With no match, Zemlja keeps its earlier value.
        if (ds.Tables["COUNTRY_NAME"].Rows.Count > 1)
        {
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                Zemlja = row["Country"].ToString();
                if (Zemlja != "RESERVED")
                {
                    if (Zemlja != "UNITED STATES")
                    {
                        Zemlja = row["Country"].ToString();
                        break;
                    }
                    else
                    {
                        Zemlja = row["Country"].ToString();
                        break;
                    }
                }
                else
                {
                    Zemlja = "RESERVED";
                }
            }
        }
        else if (ds.Tables["COUNTRY_NAME"].Rows.Count == 1)
        {
            // A single matching range is taken as it is, even when it is RESERVED.
            Zemlja = ds.Tables["COUNTRY_NAME"].Rows[0]["Country"].ToString();
        }
        conn.Close();
    }
}

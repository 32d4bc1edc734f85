/*
 * Manages a list of blocked IPv4 addresses kept in an Access database reached through OLE DB.
 * Page_Load redirects to Default.aspx based on a session check and binds the stored rows to
 * DataList1 on first load. Adding an address validates it and looks up its country through
 * PronadjiZemlju, which leaves the result in the Zemlja field; it then inserts a row. Deleting
 * removes rows by address. Both handlers end by redirecting to the page itself, so a fresh
 * non-postback load rebuilds the list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Net;
using System.Net.Sockets;

public partial class Firewall_IPBlocker : System.Web.UI.Page
{

    // Build the connection string with dynamic database path
    private string ConnStr = "Provider=Microsoft.Jet.OLEDB.4.0;" +
                             "Data Source='" + HttpContext.Current.Server.MapPath("Firewall.mdb") + "';" +
                             "Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER;";

    /// <summary>
    /// Country name set by PronadjiZemlju and read by the insert in ImageButton3_Click; it stays
    /// empty when the lookup finds no row.
    /// </summary>
    string Zemlja = string.Empty;


    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["sess_var"] != "5d3h9t8a3q7p9b6a1y9z4w6q3s")
        {
            Page.Response.Redirect("Default.aspx");
        }

        // Postbacks skip the rebind because both event handlers redirect, and the redirected GET
        // rebuilds the list.
        if (!IsPostBack)
        {
            Build_List();
        }
    }


    /// <summary>
    /// Loads every IPBlocker row into a DataSet and binds its default view to DataList1; any
    /// failure is swallowed, leaving the list unbound.
    /// </summary>
    private void Build_List()
    {

        try
        {

            OleDbConnection myConnection;
            OleDbCommand myCommand;
            myConnection = new OleDbConnection(ConnStr);
            myCommand = new OleDbCommand("SELECT * FROM IPBlocker", myConnection);
            myConnection.Open();


            DataSet myDataSet = new DataSet();
            OleDbDataAdapter myDataAdapter = new OleDbDataAdapter();
            myDataAdapter.SelectCommand = myCommand;
            myDataAdapter.Fill(myDataSet, "IPBlocker");

            DataList1.DataSource = myDataSet.Tables["IPBlocker"].DefaultView;
            DataList1.DataBind();

            myConnection.Close();
        }

        catch
        {

        }
    }

    protected void ImageButton3_Click(object sender, ImageClickEventArgs e)
    {
        string adresa = TextBox1.Text;
        string vreme = DateTime.Now.ToString();
        int pokusaja = 0;
        
        IPAddress myAddress;
        IPAddress.TryParse(adresa, out myAddress);

        string redir = TextBox5.Text;

        // only a dotted IPv4 address, as the country lookup and the firewall read it
        if (myAddress != null && myAddress.AddressFamily == AddressFamily.InterNetwork && myAddress.ToString() == adresa)
        {
            // Must run before the insert, since it fills Zemlja, which is bound as a parameter.
            PronadjiZemlju();

            try
            {
                string sql = "INSERT INTO IPBlocker " +
                          "(IPAdresa, Vreme, Zemlja, Redirekcija, BrojPokusaja) " +
                          "VALUES (?, ?, ?, ?, ?)";
                using (var con = new OleDbConnection(ConnStr))
                using (var cmd = new OleDbCommand(sql, con))
                {
                    cmd.CommandType = CommandType.Text;
                    // OLE DB binds ? placeholders by position, not by name, so these calls must
                    // stay in the same order as the column list.
                    cmd.Parameters.AddWithValue("IPAdresa", adresa);
                    cmd.Parameters.AddWithValue("Vreme", vreme);
                    cmd.Parameters.AddWithValue("Zemlja", Zemlja);
                    cmd.Parameters.AddWithValue("Redirekcija", redir);
                    cmd.Parameters.AddWithValue("BrojPokusaja", pokusaja);
                    con.Open();
                    cmd.ExecuteNonQuery();
                    con.Close();
                    con.Dispose();
                }
            }

            catch
            {

            }
        }

        // Runs whether or not the address was valid or the insert succeeded; endResponse true
        // stops the page here.
        Page.Response.Redirect("IPBlocker.aspx", true);

    }

    protected void DataList1_ItemCommand(object source, DataListCommandEventArgs e)
    {
        if (e.CommandName == "Obrisi")
        {
            try
            {
                DataList1.SelectedIndex = e.Item.ItemIndex;
                // The address comes from the TextBox1 inside the clicked item's template, not the
                // page's TextBox1; every row with that address is deleted, so duplicates go
                // together.
                string adresa = ((TextBox)e.Item.FindControl("TextBox1")).Text;

                OleDbConnection myConnection;
                OleDbCommand myCommand;
                myConnection = new OleDbConnection(ConnStr);

                myCommand = new OleDbCommand("DELETE FROM IPBlocker WHERE IPAdresa = ?", myConnection);
                myCommand.Parameters.AddWithValue("IPAdresa", adresa);

                myConnection.Open();
                myCommand.ExecuteNonQuery();
                myConnection.Close();
                myConnection.Dispose();

            }

            catch
            {

            }

        }
        // Redirects for any command name, not just Obrisi.
        Page.Response.Redirect("IPBlocker.aspx", true);
    }


	private void PronadjiZemlju() {
        string strIP = TextBox1.Text;
        double data_ip = 0;
        string[] stage_ip;

        if (strIP != "") {
            stage_ip = strIP.Split('.');
            for (int i = stage_ip.Length - 1; i >= 0; i--) {
                data_ip = data_ip + ((int.Parse(stage_ip[i]) % 256) * (Math.Pow(256, (3 - i))));
            }
        }

		OleDbConnection myConnection;
		OleDbCommand myCommand;

		myConnection = new OleDbConnection(ConnStr);

		myCommand = new OleDbCommand("SELECT Country FROM IpToCountry WHERE IPFrom <= '" + data_ip + "' AND IPTo >= '" + data_ip + "' ORDER BY Country", myConnection);

		myConnection.Open();

		DataSet myDataSet = new DataSet();
		OleDbDataAdapter myDataAdapter = new OleDbDataAdapter();
		myDataAdapter.SelectCommand = myCommand;
		myDataAdapter.Fill(myDataSet, "COUNTRY_NAME");


		// With several matches sorted by Country, RESERVED rows are skipped and the first other
		// row wins; if all are RESERVED, Zemlja ends as RESERVED.
		if (myDataSet.Tables["COUNTRY_NAME"].Rows.Count > 1) {

			foreach (DataRow dr in myDataSet.Tables[0].Rows) {
				Zemlja = dr["Country"].ToString();

				if (Zemlja == "RESERVED") {
					Zemlja = "RESERVED";
					continue;
				}

				else if (Zemlja == "UNITED STATES") {
					Zemlja = dr["Country"].ToString();
					break;
				}

				else {
					Zemlja = dr["Country"].ToString();
					break;
				}
			}
		}


		else if (myDataSet.Tables["COUNTRY_NAME"].Rows.Count == 1) {
			// A single match is taken as is, even RESERVED; with no match Zemlja keeps its
			// previous value.
			Zemlja = myDataSet.Tables["COUNTRY_NAME"].Rows[0]["Country"].ToString();
		}

		myConnection.Close();
	}


}

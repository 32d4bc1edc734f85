/*
 * Lets a session holding one specific value view, add and delete rows of the BOTBlocker table in a
 * password-protected Access file beside the page. On a first load, Build_List binds every row to
 * DataList1. The delete command and the add button each run one parameterized statement and then
 * redirect to this page. That new request is not a postback, so the list is rebuilt. Database
 * errors are swallowed and leave the list unchanged.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;

public partial class Firewall_BOTBlocker : System.Web.UI.Page
{
    /// <summary>
    /// Built when the page object is created, so a current HTTP context must exist; MapPath
    /// resolves Firewall.mdb against the page's folder.
    /// </summary>
    string ConnStr = "Provider=Microsoft.Jet.OLEDB.4.0;" +
                                    "Data Source='" + System.Web.HttpContext.Current.Server.MapPath("Firewall.mdb") + "';" +
                                     "Jet OLEDB:Database Password=YOUR_DATABASE_PASSWORD;";

    protected void Page_Load(object sender, EventArgs e)
    {
        // Sessions without the expected value go to Default.aspx; this Redirect overload ends the
        // response, so nothing below runs for them.
        if (Session["sess_var"] != "5d3h9t8a3q7p9b6a1y9z4w6q3s")
        {
            Page.Response.Redirect("Default.aspx");
        }
        // Binding only on a first request keeps postback events matched to the items already
        // rendered.
        if (!IsPostBack)
            Build_List();
      
    }
    private void Build_List()
    {
        try
        {   
            OleDbConnection conn = new OleDbConnection(ConnStr);
            OleDbCommand mycomm = new OleDbCommand("SELECT * FROM BOTBlocker", conn);          
            conn.Open();
            DataSet myDataSet = new DataSet();
            OleDbDataAdapter myDataAdapter = new OleDbDataAdapter();
            myDataAdapter.SelectCommand = mycomm;
            myDataAdapter.Fill(myDataSet, "BOTBlocker");
            DataList1.DataSource = myDataSet.Tables["BOTBlocker"].DefaultView;
            DataList1.DataBind();
            conn.Close();
        }
        catch
        {
            
        }
    }
    protected void DataList1_ItemCommand(object source, DataListCommandEventArgs e)
    {
        if (e.CommandName == "Obrisi")
        {
            try
            {
                DataList1.SelectedIndex = e.Item.ItemIndex;
                // Every row whose ImeBota equals this item's TextBox1 text is deleted, so
                // duplicate names are removed together.
                string BotName = ((TextBox)e.Item.FindControl("TextBox1")).Text;
                OleDbConnection conn = new OleDbConnection(ConnStr);
                // OleDb binds ? placeholders by position, not by parameter name.
                OleDbCommand cmd = new OleDbCommand("DELETE FROM BOTBlocker WHERE ImeBota = ?", conn);
                cmd.Parameters.AddWithValue("ImeBota", BotName);
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
            }
            catch
            { }
        }
        // Runs for any command name, reloading the page with a fresh list.
        System.Web.HttpContext.Current.Response.Redirect("BOTBlocker.aspx", true);
    }
    protected void ImageButton3_Click(object sender, ImageClickEventArgs e)
    {
        string BotName = TextBox1.Text;
        string Redirekcija = TextBox4.Text;

        try
        {
            String query = "INSERT INTO BOTBlocker (ImeBota, Redirekcija)"
                  + " VALUES (?, ?)";

            // Provide the query string with a parameter placeholder.

            using (OleDbConnection conn = new OleDbConnection(ConnStr))
            using (OleDbCommand cmd = new OleDbCommand(query, conn))
            {
                cmd.CommandType = CommandType.Text;
                // Added in VALUES column order because OleDb binds positionally.
                cmd.Parameters.AddWithValue("ImeBota", BotName);
                cmd.Parameters.AddWithValue("Redirekcija", Redirekcija);

                // Open the connection and execute the insert command.
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
            }
        }
        catch
        { }

        System.Web.HttpContext.Current.Response.Redirect("BOTBlocker.aspx", true);
        
    }
}

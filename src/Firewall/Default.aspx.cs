/*
 * Serves one page that checks a login against the Korisnik table in an Access database, then lets
 * the logged-in user change the stored user name and password, or log out. Login1_Authenticate
 * calls AuthenticateUser, which runs a parameterized select and counts the rows returned. On
 * success it stores a fixed marker value in Session["sess_var"]. Page_Load reads that entry on
 * every request to show or hide the controls for changing credentials. Both image buttons then
 * empty and abandon the session and redirect back to this page.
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

public partial class _Default : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Any session value other than the marker set at login, including a missing entry, hides
        // the credential-change controls.
        if(Session["sess_var"]!="5d3h9t8a3q7p9b6a1y9z4w6q3s")
        {
            Label1.Visible = false;
            Label2.Visible = false;
            Label3.Visible = false;
            TextBox1.Visible = false;
            TextBox2.Visible = false;
            ImageButton1.Visible = false;
        }
        else
        {
            // After a successful login, the marker keeps these controls visible on each later
            // request in the same session.
            Label1.Visible = true;
            Label2.Visible = true;
            Label3.Visible = true;
            TextBox1.Visible = true;
            TextBox2.Visible = true;
            ImageButton1.Visible = true;
        }
    }
    protected void Login1_Authenticate(object sender, AuthenticateEventArgs e)
    {
        try
        {
            // Trimming means leading or trailing spaces typed in either field are ignored before
            // the database lookup.
            String username = Login1.UserName.Trim();

            String password = Login1.Password.Trim();

            bool IsValid = AuthenticateUser(username, password);

            if (IsValid == true)

            {

                // Flag the validate as true

                e.Authenticated = true;

                // Set the session variable

                Session["sess_var"] = "5d3h9t8a3q7p9b6a1y9z4w6q3s";

                // Sending the user back to this same page lets Page_Load see the new marker and
                // show the edit controls.
                Login1.DestinationPageUrl = "Default.aspx";

            }

            else
            {
                // Flag the validation to false

                e.Authenticated = false;

                // Delete the session variable

                Session["sess_var"] = "";
            }
        }
        catch(Exception ex)
        {
            // Flag the validation to false

            e.Authenticated = false;
        }
    }
    /// <summary>
    /// Returns true only when the select yields at least one row for the given name and password.
    /// Any exception while opening, querying or filling sets the data set to null, so the result
    /// stays false.
    /// </summary>
    private bool AuthenticateUser(string uname, string password)
    {

        bool result = false;



        // Create our connection strings

        string sqlConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source='" +

                    HttpContext.Current.Server.MapPath(

                      "Firewall.mdb") +

                      "';Jet OLEDB:Database Password=YOUR_DB_PASSWORD;";



        // Setup our SQL string

        string SqlString = "select * from Korisnik where KorisnickoIme = ? AND Sifra = ?";



        DataSet ds = new DataSet();



        // Setup our Database Connection and Query

        try
        {

            OleDbConnection objConn = new

                 OleDbConnection(sqlConn);



            objConn.Open();



            OleDbDataAdapter objAdapter = new

                 OleDbDataAdapter(SqlString, objConn);

            // OleDb binds ? placeholders by position, not by name, so these values must be added
            // in the same order as the ? marks in the SQL text.
            objAdapter.SelectCommand.Parameters.AddWithValue("KorisnickoIme", uname);
            objAdapter.SelectCommand.Parameters.AddWithValue("Sifra", password);



            objAdapter.Fill(ds);



            objConn.Close();



        }
        catch
        {

            ds = null;

        }



        if (ds != null)

        {

            // Ensure at least one record is brought back

            if (ds.Tables[0].Rows.Count > 0)

            {

                result = true;



            }

            else

            {

                result = false;

            }



        } return result;
    }
    protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
    {
        string sqlConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source='" +
                    HttpContext.Current.Server.MapPath("Firewall.mdb") + "';Jet OLEDB:Database Password=YOUR_DB_PASSWORD;";

        // The new credentials are taken as typed, without the trimming applied at login.
        string username = TextBox1.Text;

        string password = TextBox2.Text;

        try
        {
            string op = "UPDATE Korisnik Set KorisnickoIme = ?, Sifra = ?";

            using (OleDbConnection myConnection = new OleDbConnection(sqlConn))
            {
                using (OleDbCommand myCommand = new OleDbCommand(op, myConnection))
                {
                    myCommand.CommandType = CommandType.Text;


                    // Positional binding again: the first value fills KorisnickoIme and the second
                    // fills Sifra.
                    myCommand.Parameters.AddWithValue("KorisnickoIme", username);
                    myCommand.Parameters.AddWithValue("Sifra", password);

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                    myConnection.Close();
                    myConnection.Dispose();
                }
            }
        }
        catch
        {
        }

        // Whether or not the update succeeded, the session is emptied and abandoned. The next
        // request therefore sees no marker and hides the edit controls.
        Session["sess_var"] = "";
        Session.Clear();
        Session.Abandon();
        Response.Redirect("Default.aspx");
        HttpContext.Current.Response.End();
    }
    /// <summary>
    /// Logs out with the same session clearing and redirect used after a credential change, without
    /// touching the database.
    /// </summary>
    protected void ImageButton2_Click(object sender, ImageClickEventArgs e)
    {
        Session["sess_var"] = "";
        Session.Clear();
        Session.Abandon();
        Response.Redirect("Default.aspx");
        HttpContext.Current.Response.End();
    }
}

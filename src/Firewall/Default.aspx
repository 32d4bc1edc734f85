<%@ Page Language="C#" MasterPageFile="~/Firewall/Firewall.master" AutoEventWireup="true" CodeFile="Default.aspx.cs" Inherits="_Default" Title="Firewall" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" Runat="Server">
    <div class="login">
    <asp:ImageButton ID="ImageButton2" runat="server" ImageUrl="~/Firewall/img/logout.gif" TabIndex="1" OnClick="ImageButton2_Click" />
    </div>
    <h2>ASP.:dot:.NET Firewall Login Page</h2>
    <table width="550">
        <tr>
            <td width="225">
    <asp:Login ID="Login1" runat="server" BackColor="White" BorderColor="White" BorderPadding="4"
        BorderStyle="Solid" BorderWidth="1px" Font-Names="Verdana" Font-Size="0.8em" ForeColor="#333333"
        style="text-align: center" Height="99px" Width="286px" OnAuthenticate="Login1_Authenticate">
        <LayoutTemplate>
            <br />
                        <table border="0" cellpadding="0" style="color: #ffffff">
                            <tr>
                                <td align="center" colspan="2">
                                    <asp:Label ID="Label1" runat="server" Font-Size="11px" ForeColor="SteelBlue" Text="Admin Login"></asp:Label>
                                </td>
                            </tr>
                            <tr>
                                <td align="right">
                                    <asp:Label ID="UserNameLabel" runat="server" AssociatedControlID="UserName" ForeColor="SteelBlue">User Name:</asp:Label></td>
                                <td>
                                    <asp:TextBox ID="UserName" runat="server" Font-Size="11px"></asp:TextBox>
                                    <asp:RequiredFieldValidator ID="UserNameRequired" runat="server" ControlToValidate="UserName"
                                        ErrorMessage="User Name is required." ToolTip="User Name is required." ValidationGroup="Login1" ForeColor="SteelBlue">*</asp:RequiredFieldValidator>
                                </td>
                            </tr>
                            <tr>
                                <td align="right">
                                    <asp:Label ID="PasswordLabel" runat="server" AssociatedControlID="Password" ForeColor="SteelBlue">Password:</asp:Label></td>
                                <td>
                                    <asp:TextBox ID="Password" runat="server" TextMode="Password" Font-Size="11px"></asp:TextBox>
                                    <asp:RequiredFieldValidator ID="PasswordRequired" runat="server" ControlToValidate="Password"
                                        ErrorMessage="Password is required." ToolTip="Password is required." ValidationGroup="Login1" ForeColor="SteelBlue">*</asp:RequiredFieldValidator>
                                </td>
                            </tr>
                            <tr>
                                <td colspan="2" align="right">
                                    &nbsp;<asp:ImageButton ID="LoginButton" runat="server" CommandName="Login" ImageUrl="~/Firewall/img/login.gif" /></td>
                            </tr>
                            <tr>
                                <td align="center" colspan="2" style="color: red; height: 12px;">
                                    <asp:Label ID="FailureText" runat="server" ForeColor="SteelBlue"></asp:Label>&nbsp;</td>
                            </tr>
                        </table>
        </LayoutTemplate>
        <TitleTextStyle BackColor="#507CD1" Font-Bold="True" Font-Size="0.9em" ForeColor="White" />
        <InstructionTextStyle Font-Italic="True" ForeColor="Black" />
        <TextBoxStyle Font-Size="0.8em" />
        <LoginButtonStyle BackColor="White" BorderColor="#507CD1" BorderStyle="Solid" BorderWidth="1px"
            Font-Names="Verdana" Font-Size="0.8em" ForeColor="#284E98" />
    </asp:Login>
            </td>
            <td width="225">
            <table border="0" cellpadding="0" style="color: #ffffff">
                <tr>
                    <td align="center" colspan="2">
                        <asp:Label ID="Label3" runat="server" Font-Size="11px" ForeColor="SteelBlue" Text="Change Admin Login Settings"></asp:Label>
                    </td>
                </tr>
                            <tr>
                                <td align="right" style="width: 200px">
                                    <asp:Label ID="Label1" runat="server" Font-Size="11px" ForeColor="SteelBlue" Text="Username:"></asp:Label></td>
                                <td style="width: 228px">
                                    <asp:TextBox ID="TextBox1" runat="server" Font-Size="11px"></asp:TextBox></td>
                            </tr>
                            <tr>
                                <td align="right" style="width: 200px">
                                    <asp:Label ID="Label2" runat="server" Font-Size="11px" ForeColor="SteelBlue" Text="Password:"></asp:Label></td>
                                <td style="width: 228px">
                                    <asp:TextBox ID="TextBox2" runat="server" Font-Size="11px" TextMode="Password"></asp:TextBox></td>
                            </tr>
                            <tr>
                                <td colspan="2" align="right">
                                    <asp:ImageButton ID="ImageButton1" runat="server" ImageUrl="~/Firewall/img/save.gif" TabIndex="2" OnClick="ImageButton1_Click" />
                                </td>
                            </tr>
            </table>
            </td>
        </tr>
    </table>
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/Firewall/Firewall.master" AutoEventWireup="true" CodeFile="IPBlocker.aspx.cs" Inherits="Firewall_IPBlocker" EnableEventValidation="false" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" Runat="Server">
    <div>
    <table>
        <tr>
            <td width="200">
                </td>
            <td width="300">
                <asp:TextBox ID="TextBox1" runat="server" Font-Bold="True" Font-Size="11px" BackColor="White" BorderColor="SteelBlue" BorderStyle="Solid" BorderWidth="1px" ForeColor="SteelBlue" Text='<%# Eval("ImeBota") %>'></asp:TextBox></td>
        </tr>
        <tr>
            <td width="200">
                Redirect IP Address To</td>
            <td width="300">
                <asp:TextBox ID="TextBox5" runat="server" Font-Bold="True" Font-Size="11px" BackColor="White" BorderColor="SteelBlue" BorderStyle="Solid" BorderWidth="1px" ForeColor="SteelBlue" Text='<%# Eval("ImeBota") %>'></asp:TextBox></td>
        </tr>
    </table>
                <table style="text-align: right" width="540">
                    <tr>
                        <td width="540">
                            <asp:ImageButton ID="ImageButton3" runat="server" ImageUrl="~/Firewall/img/save.gif" OnClick="ImageButton3_Click" /></td>
                    </tr>
                </table>
    </div>
    
    <asp:DataList ID="DataList1" runat="server" CellPadding="20" CellSpacing="5" RepeatColumns="2" Width="591px" OnItemCommand="DataList1_ItemCommand">
        <ItemTemplate>
            <table>
                <tr>
                    <td style="width: 116px">
                        </td>
                    <td>
                        <asp:TextBox ID="TextBox1" runat="server" BackColor="White" BorderColor="SteelBlue" BorderStyle="Solid" BorderWidth="1px" Font-Bold="True" Font-Size="11px" ForeColor="SteelBlue" ReadOnly="True" Text='<%# Eval("IPAdresa") %>'></asp:TextBox></td>
                </tr>
                <tr>
                    <td style="width: 116px">
                        Country</td>
                    <td>
                        <asp:TextBox ID="TextBox6" runat="server" BackColor="White" BorderColor="SteelBlue" BorderStyle="Solid" BorderWidth="1px" Font-Bold="True" Font-Size="11px" ForeColor="SteelBlue" ReadOnly="True" Text='<%# Eval("Zemlja") %>'></asp:TextBox></td>
                </tr>
                <tr>
                    <td style="width: 116px">
                        Blocked At</td>
                    <td>
                        <asp:TextBox ID="TextBox2" runat="server" BackColor="White" BorderColor="SteelBlue" BorderStyle="Solid" BorderWidth="1px" Font-Bold="True" Font-Size="11px" ForeColor="SteelBlue" ReadOnly="True" Text='<%# Eval("Vreme") %>'></asp:TextBox></td>
                </tr>
                <tr>
                    <td style="height: 20px; width: 116px;">
                        Redirected To</td>
                    <td style="height: 20px">
                        <asp:TextBox ID="TextBox3" runat="server" BackColor="White" BorderColor="SteelBlue" BorderStyle="Solid" BorderWidth="1px" Font-Bold="True" Font-Size="11px" ForeColor="SteelBlue" ReadOnly="True" Text='<%# Eval("Redirekcija") %>'></asp:TextBox></td>
                </tr>
                <tr>
                    <td style="width: 116px; height: 20px">
                        Access Attempts</td>
                    <td style="height: 20px">
                        <asp:TextBox ID="TextBox4" runat="server" BackColor="White" BorderColor="SteelBlue" BorderStyle="Solid" BorderWidth="1px" Font-Bold="True" Font-Size="11px" ForeColor="SteelBlue" ReadOnly="True" Width="79px" Text='<%# Eval("BrojPokusaja") %>'></asp:TextBox></td>
                </tr>
                <tr>
                    <td>
                        <asp:ImageButton ID="ImageButton1" runat="server" ImageUrl="~/Firewall/img/bulletNO.gif" CommandName="Obrisi" ToolTip="Delete Entry" /></td>
                    <td width="200">
                        <asp:ImageButton ID="ImageButton5" runat="server" ImageUrl='<%# "~/Firewall/flags/" + Eval("Zemlja") + ".jpg" %>' /></td>
                </tr>
            </table>
            <br />
        </ItemTemplate>
    </asp:DataList>
</asp:Content>

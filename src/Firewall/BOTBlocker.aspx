<%@ Page Language="C#" AutoEventWireup="true" CodeFile="BOTBlocker.aspx.cs" Inherits="Firewall_BOTBlocker" MasterPageFile="~/Firewall/Firewall.master" EnableEventValidation="false"%>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" Runat="Server">
</div>
    <div class="raZlSi" style="width: 565px;  border-color:#F7F7F7; text-align:center;  ">
    <table style=" text-align:right" width="540">
        <tr>
            <td width="200">BOT Name</td>
            <td width="300"><asp:TextBox ID="TextBox1" runat="server" 
                    style="font-weight: 700; font-size: 11px; background-color: #FFFFFF; border: 1px solid #4682B4; color: #4682B4;" 
                    Text='<%# Eval("ImeBota") %>'></asp:TextBox></td>
        </tr>
        <tr>
            <td width="200">
                Redirect BOT To</td>
            <td width="300">
                <asp:TextBox ID="TextBox4" runat="server" 
                    style="font-weight: 700; font-size: 11px; background-color: #FFFFFF; border: 1px solid #4682B4; color: #4682B4;" 
                    Text='<%# Eval("ImeBota") %>'></asp:TextBox></td>
        </tr>
    </table>
                <table style="text-align: right" width="540">
                    <tr>
                        <td width="540">
                            <asp:ImageButton 
                ID="ImageButton3" runat="server" ImageUrl="~/Firewall/img/save.gif" 
                onclick="ImageButton3_Click"  /></td>
                    </tr>
                </table>
    </div>
    <asp:DataList ID="DataList1" runat="server" CellPadding="20" 
        onItemCommand="DataList1_ItemCommand" CellSpacing="5" RepeatColumns="2" 
        Width="591px">
        <ItemTemplate>
            <table>
                <tr>
                    <td style="width: 100px">
                        BOT Name</td>
                    <td style="width: 100px">
                        <asp:TextBox ID="TextBox1" runat="server" 
                            style="font-size: 11px; font-weight: 700; background-color: #FFFFFF; border: 1px solid #4682B4; color: #4682B4;" ReadOnly="True" 
                            Text='<%# Eval("ImeBota") %>'></asp:TextBox></td>
                </tr>
                <tr>
                    <td style="width: 100px">
                        Last Visit</td>
                    <td style="width: 100px">
                        <asp:TextBox ID="TextBox2" runat="server" 
                            style="font-weight: 700; font-size: 11px; background-color: #FFFFFF; border: 1px solid #4682B4; color: #4682B4;" ReadOnly="True" 
                            Text='<%# Eval("Vreme") %>'></asp:TextBox></td>
                </tr>
                <tr>
                    <td style="width: 100px; height: 20px">
                        Redirected To</td>
                    <td style="width: 100px; height: 20px">
                        <asp:TextBox ID="TextBox3" runat="server" 
                            style="font-size: 11px; font-weight: 700; background-color: #FFFFFF; border: 1px solid #4682B4; color: #4682B4;" ReadOnly="True" 
                            Text='<%# Eval("Redirekcija") %>'></asp:TextBox></td>
                </tr>
            </table>
            <asp:ImageButton ID="ImageButton1" runat="server" CommandName="Obrisi" 
                ImageUrl="~/Firewall/img/bulletNO.gif" ToolTip="Delete Entry" /><br />
        </ItemTemplate>
    </asp:DataList>
</asp:Content>

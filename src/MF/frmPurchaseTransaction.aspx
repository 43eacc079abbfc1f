<%@ Page Language="C#" MasterPageFile="~/MF/MasterPages/Transactions.master" Inherits="MF_frmPurchaseTransaction" %>
<asp:Content ContentPlaceHolderID="cphMain" runat="server">
<script>function ValidateTC(source, args) { args.IsValid = document.getElementById('<%= chkTC.ClientID %>').checked; }</script>
<p><ft:FTWebLiteral ID="lblAMC" runat="server" />Amount <input type="text" id="txtAmount" runat="server" />
    <ft:FTWebRequiredFieldValidator ID="rfvAmount" runat="server" ControlToValidate="txtAmount" ErrorMessage="Enter an amount." /></p>
<p><asp:CheckBox ID="chkTC" runat="server" Text="I accept the terms and conditions" />
    <asp:CustomValidator ID="cvPurchase" runat="server" ControlToValidate="txtAmount" ClientValidationFunction="ValidateTC" ErrorMessage="Accept the terms and conditions." /></p>
<input type="hidden" id="hidSchemeCode" runat="server" />
<input type="hidden" id="hidAMCCode" runat="server" />
<input type="hidden" id="hidTransactionMode" runat="server" />
<input type="hidden" id="hidRMSFunds" runat="server" />
<input type="hidden" id="hidAmount" runat="server" />
<input type="hidden" id="hidTransactionNo" runat="server" />
<input type="hidden" id="hidLoginThruOdin" runat="server" />
<div id="divSubmit" runat="server">
    <ft:FTWebButton ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
    <ft:FTWebButton ID="btnBack" runat="server" Text="Back" CausesValidation="false" OnClick="btnBack_Click" />
</div>
<div id="divConfirm" runat="server" style="display:none">
    <ft:FTWebButton ID="btnConfirm" runat="server" Text="Confirm" OnClick="btnConfirm_Click" />
    <ft:FTWebButton ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="btnCancel_Click" />
</div>
</asp:Content>

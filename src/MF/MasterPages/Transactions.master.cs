/*
 * Master page shared by transaction pages. It shows client selection only under admin
 * configuration, fills the group and folio lists, displays scheme details and messages, and
 * forwards its Go button to pages that subscribe to btnClickedEvent. Pages push data in through
 * the Set methods and finally call SubmitTransaction, which takes user, group, folio and
 * allocation from the controls or the session and hands the order to MFManager.SaveTransaction.
 * Every lookup uses the session user's MF connection string, so a LoggedinUser must be in session.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using FT;
using FT.GenericBL;
using FT.MutualFundBL;

public class MF_MasterPages_Transactions : MasterPage
{
    protected Literal lblTitle;
    protected Label lblMessage;
    protected Panel pnlClient;
    protected TextBox txtClientId;
    protected DropDownList ddlGroupId;
    protected Label lblSchemeName;
    protected Label lblAMCCode;
    protected Label lblMinAmount;
    protected DropDownList ddlFolioNo;
    protected RadioButtonList rblAllocationMode;

    public event EventHandler<EventArgs> btnClickedEvent;

    public string TransactionType
    {
        set { ViewState["TransactionType"] = value; }
    }

    public string PageTitle
    {
        set { lblTitle.Text = value; }
    }

    public string ClientId
    {
        get { return txtClientId.Text.Trim(); }
        set { txtClientId.Text = value; }
    }

    public string GroupId
    {
        get { return ddlGroupId.SelectedValue; }
        set { ddlGroupId.SelectedValue = value; }
    }

    public bool EnabledClientId
    {
        set { pnlClient.Enabled = value; }
    }

    public string FolioNo
    {
        get { return ddlFolioNo.SelectedValue; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        pnlClient.Visible = GenericConfigManager.IsAdminUser;
    }

    protected void btnGo_Click(object sender, EventArgs e)
    {
        // With no subscriber the click does nothing.
        if (btnClickedEvent != null)
        {
            btnClickedEvent(sender, e);
        }
    }

    public void BindGroupId()
    {
        ddlGroupId.DataSource = MFManager.GetGroupIds(SessionManager.GetLoggedinUser.UserInfo.MFConString).ResponseDataset;
        ddlGroupId.DataTextField = "GroupId";
        ddlGroupId.DataBind();
        // If the session group is not in the list, FindByValue gives null, IndexOf gives -1, and
        // the selection is cleared.
        ddlGroupId.SelectedIndex = ddlGroupId.Items.IndexOf(ddlGroupId.Items.FindByValue(SessionManager.GetLoggedinUser.GroupId));
    }

    public void SetErrorMessage(string strMessage, bool blnIsSuccess)
    {
        lblMessage.Text = strMessage;
        lblMessage.CssClass = blnIsSuccess ? "success" : "error";
    }

    public void SetSchemeBasicDetails(DataSet dsScheme)
    {
        // With several rows the last row's values are shown; with none the labels keep their
        // earlier text.
        foreach (DataRow drScheme in dsScheme.Tables[0].Rows)
        {
            lblSchemeName.Text = drScheme["SchemeName"].ToString();
            lblAMCCode.Text = drScheme["AMCCode"].ToString();
            lblMinAmount.Text = Convert.ToDouble(drScheme["MinPurchaseAmount"]).ToString("0.00");
        }
    }

    public void SetOrderDetails(string strAllocationMode, string strFolioNo)
    {
        // Adding a missing folio first keeps the SelectedValue assignment below from failing on a
        // value that is not in the list.
        if (ddlFolioNo.Items.FindByValue(strFolioNo) == null)
        {
            ddlFolioNo.Items.Add(strFolioNo);
        }
        ddlFolioNo.SelectedValue = strFolioNo;
        rblAllocationMode.SelectedValue = strAllocationMode;
    }

    public bool SetUserAMCTransactionDetails(string strUserId, string strGroupId, DataSet dsFolio, string strTransactionMode, TransactionDetails objTransactionDetails)
    {
        foreach (DataRow drFolio in dsFolio.Tables[0].Rows)
        {
            ddlFolioNo.Items.Add(drFolio["FolioNo"].ToString());
        }

        // In edit mode the saved folio is added and selected even when the query found none, yet
        // the method still returns false in that case.
        if (strTransactionMode == "2")
        {
            SetOrderDetails(objTransactionDetails.AllocationMode, objTransactionDetails.FolioNo);
        }

        if (dsFolio.Tables[0].Rows.Count == 0)
        {
            SetErrorMessage(MsgManager.GetMsgCodeValue("MF48"), false);
            return false;
        }
        return true;
    }

    public GenericResponse SubmitTransaction(TransactionDetails objTransactionDetails, string strStatus)
    {
        LoggedinUser objUser = SessionManager.GetLoggedinUser;

        // Under admin configuration the client and group come from the page controls; otherwise
        // they come from the session user and the inputs are ignored.
        objTransactionDetails.UserId = GenericConfigManager.IsAdminUser ? ClientId : objUser.UserId;
        objTransactionDetails.GroupId = GenericConfigManager.IsAdminUser ? GroupId : objUser.GroupId;
        objTransactionDetails.FolioNo = FolioNo;
        objTransactionDetails.AllocationMode = rblAllocationMode.SelectedValue;

        return MFManager.SaveTransaction(objTransactionDetails, strStatus, objUser.UserInfo.MFConString);
    }
}

/*
 * Code-behind for the mutual fund purchase order page, which places a new order or modifies an
 * existing one. On the first request, Page_Load reads the request's name-value collection and
 * takes one of two paths. A new order comes with SchemeCode and AMCCode. A modification comes with
 * TransactionMode "2" and a TransactionNo, which loads the stored order. Scheme, folio and holding
 * details go to the master page, and the codes and amounts are kept in hidden fields because the
 * string fields are rebuilt on every request. Submit then looks up the available balance, swaps
 * the submit panel for the confirm panel and locks the inputs. Confirm builds a TransactionDetails
 * from the hidden fields and hands it to the master; Cancel or a failed confirm reopens the form.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using FT;
using FT.MutualFundBL;
using FT.GenericBL;
using FTWebControl;

/// <summary>
/// Implementing IRequiresSessionState gives the handlers read/write session access, which
/// SessionManager.GetLoggedinUser relies on for user ids and connection strings.
/// </summary>
public class MF_frmPurchaseTransaction : FT.BasePage, System.Web.SessionState.IRequiresSessionState
{
    protected FTWebLiteral lblAMC;
    protected HtmlInputText txtAmount;
    protected CheckBox chkTC;
    protected HtmlInputHidden hidSchemeCode;
    protected HtmlInputHidden hidAMCCode;
    protected HtmlInputHidden hidTransactionMode;
    protected HtmlInputHidden hidRMSFunds;
    protected HtmlInputHidden hidAmount;
    protected HtmlInputHidden hidTransactionNo;
    protected HtmlInputHidden hidLoginThruOdin;
    protected FTWebButton btnSubmit;
    protected FTWebButton btnBack;
    protected HtmlGenericControl divSubmit;
    protected FTWebButton btnConfirm;
    protected FTWebButton btnCancel;
    protected HtmlGenericControl divConfirm;
    protected FTWebRequiredFieldValidator rfvAmount;
    protected CustomValidator cvPurchase;

    /// <summary>
    /// Filled only on the first request in Page_Load; it is not used on postbacks.
    /// </summary>
    private NameValueCollection nvcCollection;

    /// <summary>
    /// Casts the base master, so the page must run under MF_MasterPages_Transactions or every
    /// access throws InvalidCastException.
    /// </summary>
    public new MF_MasterPages_Transactions Master
    {
        get
        {
            return (MF_MasterPages_Transactions)base.Master;
        }
    }

    /// <summary>
    /// These three fields start empty on every request, because ASP.NET creates a new page object
    /// each time, so btnSubmit_Click sets client and group again rather than relying on Page_Load.
    /// </summary>
    string strClientId = string.Empty;
    string strGroupId = string.Empty;
    string strFolioNo = string.Empty;

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Subscribed on every request, postbacks included, because a handler attached to the
            // master lives only as long as the current page object.
            Master.btnClickedEvent += new System.EventHandler<EventArgs>(Master_btnClickedEvent);
            Master.TransactionType = "P";
            Master.PageTitle = "Mutual Fund - Place Order Purchase";

            if (!Page.IsPostBack)
            {

                // A null collection skips all setup and shows MF38 instead.
                nvcCollection = RequestManager.GetNameValueCollection();

                if (nvcCollection != null)
                {
                    Master.BindGroupId();

                    string strSchemeCode = string.Empty;
                    string strAMCCode = string.Empty;

                    // The new-order path needs both codes; without them the request is treated as
                    // a possible modification of an existing order.
                    if (!string.IsNullOrEmpty(nvcCollection["SchemeCode"]) && !string.IsNullOrEmpty(nvcCollection["AMCCode"]))
                    {
                        strSchemeCode = nvcCollection["SchemeCode"];
                        strAMCCode = nvcCollection["AMCCode"];

                        hidSchemeCode.Value = strSchemeCode;
                        hidAMCCode.Value = strAMCCode;

                        SetSchemeDetails(strSchemeCode);

                        if (strSchemeCode.Length > 0 && strAMCCode.Length > 0)
                        {
                            // When the request names the client, that client's folio and holdings
                            // are loaded, and the client selector on the master is locked so the
                            // order stays tied to them.
                            if (!string.IsNullOrEmpty(nvcCollection["ClientId"]) && !string.IsNullOrEmpty(nvcCollection["GroupId"]))
                            {
                                strClientId = nvcCollection["ClientId"];
                                strGroupId = nvcCollection["GroupId"];
                                strFolioNo = nvcCollection["FolioNo"];

                                SetUserFolioDetails(strClientId, strGroupId, strSchemeCode, strAMCCode);

                                SetUserAMCTransactionDetails(strClientId, strGroupId, strSchemeCode, strAMCCode,
                                    strFolioNo, "1", null);

                                if (GenericConfigManager.IsAdminUser)
                                {
                                    Master.ClientId = strClientId;
                                    Master.GroupId = strGroupId;
                                }

                                Master.EnabledClientId = false;
                            }
                            else if (!GenericConfigManager.IsAdminUser)
                            {
                                // A non-admin user without explicit client values always trades
                                // for themselves. An admin in this case gets only the scheme
                                // details, and folio data arrives later through
                                // Master_btnClickedEvent once a client is picked.
                                strClientId = SessionManager.GetLoggedinUser.UserId;
                                strGroupId = SessionManager.GetLoggedinUser.GroupId;

                                SetUserFolioDetails(strClientId, strGroupId, strSchemeCode, strAMCCode);

                                // Uses the folio the master currently holds rather than a FolioNo
                                // from the request.
                                SetUserAMCTransactionDetails(strClientId, strGroupId, strSchemeCode, strAMCCode,
                                    Master.FolioNo, "1", null);
                            }
                        }
                        else
                        {
                            Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF19"), false);
                        }
                    }

                    else if (!string.IsNullOrEmpty(nvcCollection["TransactionMode"]))
                    {
                        // Only mode "2" with a TransactionNo does anything further; any other mode
                        // just stays stored in the hidden field, which btnConfirm_Click treats as
                        // a new order.
                        hidTransactionMode.Value = nvcCollection["TransactionMode"];

                        if (!string.IsNullOrEmpty(nvcCollection["TransactionNo"]))
                        {
                            if (hidTransactionMode.Value == "2")
                            {
                                string strTransactionNo = nvcCollection["TransactionNo"];

                                if (strTransactionNo.Length > 0)
                                {
                                    hidTransactionNo.Value = strTransactionNo;

                                    // Reloads the stored purchase ("P") by its number, so scheme,
                                    // AMC, client, folio and amount come from the saved order
                                    // rather than the request.
                                    TransactionDetails objTransactionDetails = new TransactionDetails(strTransactionNo, "P", SessionManager.GetLoggedinUser.UserInfo.MFConString);

                                    strSchemeCode = objTransactionDetails.SchemeCode;
                                    hidSchemeCode.Value = strSchemeCode;
                                    hidAMCCode.Value = objTransactionDetails.AMCCode;

                                    if (GenericConfigManager.IsAdminUser)
                                    {
                                        Master.ClientId = objTransactionDetails.UserId;
                                        Master.GroupId = objTransactionDetails.GroupId;
                                    }

                                    Master.EnabledClientId = false;

                                    if (strSchemeCode.Length > 0)
                                    {
                                        SetSchemeDetails(strSchemeCode);

                                        SetUserFolioDetails(objTransactionDetails.UserId, objTransactionDetails.GroupId,
                                            strSchemeCode, objTransactionDetails.AMCCode);

                                        SetUserAMCTransactionDetails(objTransactionDetails.UserId, objTransactionDetails.GroupId, strSchemeCode, objTransactionDetails.AMCCode,
                                            objTransactionDetails.FolioNo, "2", objTransactionDetails);

                                        // Two-decimal formatting, so a stored 5000 shows as
                                        // "5000.00". hidAmount keeps this original value so
                                        // confirm can send it as OldAmount.
                                        txtAmount.Value = objTransactionDetails.Amount.ToString("0.00");
                                        hidAmount.Value = objTransactionDetails.Amount.ToString("0.00");
                                    }
                                    else
                                    {
                                        Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF19"), false);
                                    }
                                }
                                else
                                {
                                    Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF37"), false);
                                }
                            }
                        }
                    }
                }
                else
                {
                    Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF38"), false);
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure while loading is logged with the page and method name, and the user sees
            // the generic MF49 message.
            ErrorLog.WriteLog("frmPurchaseTransaction.aspx", "Page_Load", ex.ToString());
            Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF49"), false);
        }
    }

    #region Master User Defined Events

    /// <summary>
    /// Raised by the master page. It reloads the folio and Odin flag for whichever client the
    /// master now holds, using the scheme and AMC codes saved in the hidden fields on the first
    /// load.
    /// </summary>
    void Master_btnClickedEvent(object sender, EventArgs e)
    {
        SetUserFolioDetails(Master.ClientId, Master.GroupId, hidSchemeCode.Value, hidAMCCode.Value);
    }

    #endregion Master User Defined Events

    /// <summary>
    /// Set Scheme Details
    /// </summary>
    /// <param name="strSchemeCode"></param>
    private void SetSchemeDetails(string strSchemeCode)
    {
        // The master receives scheme details only when the call succeeds and returns at least one
        // table; otherwise the page shows nothing further and no error is set.
        GenericResponse objResponse = MFManager.GetSchemeDetails(1, strSchemeCode,
            "P", SessionManager.GetLoggedinUser.UserInfo.MFConString, SessionManager.GetLoggedinUser.XPlazaGroupId);

        if (objResponse.ResponseStatus && objResponse.ResponseDataset.Tables.Count > 0)
        {
            Master.SetSchemeBasicDetails(objResponse.ResponseDataset);
        }
    }

    /// <summary>
    /// Set User Folio Details
    /// </summary>
    /// <param name="strUserId"></param>
    /// <param name="strGroupId"></param>
    /// <param name="strSchemeCode"></param>
    /// <param name="strAMCCode"></param>
    private void SetUserFolioDetails(string strUserId, string strGroupId, string strSchemeCode, string strAMCCode)
    {
        GenericResponse objResponse = MFManager.GetUserFolioDetails(strUserId, strGroupId, strAMCCode, SessionManager.GetLoggedinUser.UserInfo.MFConString);

        if (objResponse.ResponseStatus && objResponse.ResponseDataset.Tables.Count > 0)
        {
        }

        // The value stored here decides which connection string btnSubmit_Click passes for the
        // balance lookup; "1" selects the OM connection.
        hidLoginThruOdin.Value = MFManager.GetLoginThruOdin(strUserId, strGroupId, SessionManager.GetLoggedinUser.UserInfo.MFConString);
    }

    private void SetUserAMCTransactionDetails(string strUserId, string strGroupId, string strSchemeCode, string strAMCCode, string strFolioNo,
        string strTransactionMode, TransactionDetails objTransactionDetails)
    {
        // With holding validation "OFF" no holding lookup is made. A modification only restores
        // the saved allocation mode and folio; objTransactionDetails is non-null only on the mode
        // "2" call.
        if (MFConfigManager.MF_HOLDING_VALIDATION == "OFF")
        {
            if (strTransactionMode == "2")
            {
                Master.SetOrderDetails(objTransactionDetails.AllocationMode,objTransactionDetails.FolioNo);
            }
        }
        else
        {

            GenericResponse objResponse = MFManager.GetUserAMCDetails(strUserId, strGroupId, 1,
            strSchemeCode, strAMCCode, strFolioNo, SessionManager.GetLoggedinUser.UserInfo.MFConString);

            if (objResponse.ResponseStatus && objResponse.ResponseDataset.Tables.Count > 0)
            {
                // The master judges the holdings and returns whether the order may go ahead, which
                // enables or disables Submit. If the lookup fails, Submit keeps its current state.
                if (!Master.SetUserAMCTransactionDetails(strUserId, strGroupId, objResponse.ResponseDataset, strTransactionMode, objTransactionDetails))
                {
                    btnSubmit.Enabled = false;
                }
                else
                {
                    btnSubmit.Enabled = true;
                }
            }

        }
    }

    /// <summary>
    /// Purchase Details Submission
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        try
        {
            string strLoginThruOdin = string.Empty;

            // Without the Odin flag, an empty string is passed as the connection for the balance
            // lookup.
            if (hidLoginThruOdin.Value == "1")
            {
                strLoginThruOdin = SessionManager.GetLoggedinUser.UserInfo.OMConString;
            }

            // Admins act for the client chosen on the master; everyone else always acts for the
            // logged-in user.
            if (GenericConfigManager.IsAdminUser)
            {
                strClientId = Master.ClientId;
                strGroupId = Master.GroupId;
            }
            else
            {
                strClientId = SessionManager.GetLoggedinUser.UserId;
                strGroupId = SessionManager.GetLoggedinUser.GroupId;
            }

            // The balance is stored as text in a hidden field so it reaches the browser along with
            // the confirm panel.
            hidRMSFunds.Value = (MFManager.GetAvailableBalance(strClientId, strGroupId, 2, strLoginThruOdin)).ToString();

            // Hides the submit panel and shows the confirm panel; EnableFields reverses both.
            divSubmit.Style.Add("display", "none");
            divConfirm.Style.Add("display", "block");

            DisableFields();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmPurchaseTransaction.aspx", "btnSubmit_Click", ex.ToString());
            Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF49"), false);
        }
    }

    /// <summary>
    /// For Disabling Fields
    /// </summary>
    private void DisableFields()
    {
        txtAmount.Disabled = true;
        chkTC.Enabled = false;
    }

    /// <summary>
    /// For Enabling Fields
    /// </summary>
    private void EnableFields()
    {
        // Also restores the panels, so Cancel and a failed confirm both return the page to its
        // editable state.
        txtAmount.Disabled = false;
        chkTC.Enabled = true;

        divSubmit.Style.Add("display", "block");
        divConfirm.Style.Add("display", "none");
    }

    /// <summary>
    /// Purchase Details Confirmation
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnConfirm_Click(object sender, EventArgs e)
    {
        try
        {
            // Transaction Details Object
            TransactionDetails objTransactionDetails = new TransactionDetails();
            // Transaction Details
            objTransactionDetails.SchemeCode = hidSchemeCode.Value.Trim();
            objTransactionDetails.AMCCode = hidAMCCode.Value.Trim();
            // Parses with the current culture, so "1500.50" becomes 1500.5. An empty or
            // non-numeric value throws, which the catch reports as MF45.
            objTransactionDetails.Amount = Convert.ToDouble(txtAmount.Value.Trim());
            objTransactionDetails.TransactionType = "P";
            objTransactionDetails.SubTransactionType = "Purchase";

            if (hidTransactionMode.Value == "2")
            {
                objTransactionDetails.TransactionMode = "2";
                // Marks the order as a modification: the amount loaded in Page_Load becomes
                // OldAmount, and the stored sequence number identifies the order being changed.
                objTransactionDetails.OldAmount = Convert.ToDouble(hidAmount.Value.Trim());
                objTransactionDetails.TransactionSeqNo = hidTransactionNo.Value.Trim();
            }
            else
            {
                objTransactionDetails.TransactionMode = "1";
            }

            // The master performs the submission; its Messages are shown only when ResponseStatus
            // is false.
            GenericResponse objResponse = Master.SubmitTransaction(objTransactionDetails, "C");

            if (!objResponse.ResponseStatus)
            {
                System.Text.StringBuilder strErrors = new System.Text.StringBuilder();

                // Each message is prefixed with "<br/><li>", so messages "A" and "B" become
                // "<br/><li>A<br/><li>B".
                foreach (string strMessage in objResponse.Messages)
                {
                    strErrors.Append("<br/><li>");
                    strErrors.Append(strMessage);
                }

                Master.SetErrorMessage(strErrors.ToString(), false);

                // Reopens the inputs so the user can correct the order and submit again.
                EnableFields();
            }
            else
            {
                // The success text depends on the mode: MF145 for a modification, MF46 for a new
                // order. Success messages pass true, while every error call on this page passes
                // false.
                if (hidTransactionMode.Value == "2")
                {
                    Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF145"), true);
                }
                else
                {
                    Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF46"), true);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmPurchaseTransaction.aspx", "btnConfirm_Click", ex.ToString());
            Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF45"), false);
        }
    }

    #region Common Button Click Events

    /// <summary>
    /// Back Button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnBack_Click(object sender, EventArgs e)
    {
        // Passing false drops the current form and query values, and the browser's address does
        // not change because the transfer happens on the server.
        Server.Transfer("frmSchemeLookup.aspx", false);
    }

    /// <summary>
    /// Cancel Button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        // Returns to the editable state without submitting anything.
        EnableFields();
    }

    #endregion Common Button Click Events
}

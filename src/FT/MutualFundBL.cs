/*
 * Reads and writes mutual fund orders in SQLite through MFManager.Fill, which binds each extra
 * argument to a placeholder @p0, @p1 and so on, and fills the DataSet of a new GenericResponse.
 * TransactionDetails carries one order: it is built empty for a new order or loaded from an
 * existing MFTransaction row. SaveTransaction checks that the scheme exists and that the amount
 * meets its minimum. It then updates the row when TransactionMode is "2" and inserts a new one
 * otherwise. A failed check becomes a message and leaves ResponseStatus false.
 */
using System;
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;
using FT.GenericBL;

namespace FT.MutualFundBL
{
    public static class MFConfigManager
    {
        public static string MF_HOLDING_VALIDATION
        {
            get { return ConfigurationManager.AppSettings["MF_HOLDING_VALIDATION"]; }
        }
    }

    public class TransactionDetails
    {
        public string TransactionSeqNo = string.Empty;
        public string SchemeCode = string.Empty;
        public string AMCCode = string.Empty;
        public string UserId = string.Empty;
        public string GroupId = string.Empty;
        public string FolioNo = string.Empty;
        public string AllocationMode = string.Empty;
        public string TransactionType = string.Empty;
        public string SubTransactionType = string.Empty;
        public string TransactionMode = string.Empty;
        public double Amount;
        public double OldAmount;

        public TransactionDetails()
        {
        }

        /// <summary>
        /// Loads by transaction number and type. If no row matches, the string fields stay empty
        /// and Amount stays 0. If several match, the last row wins. TransactionMode,
        /// TransactionType, SubTransactionType and OldAmount are not set here.
        /// </summary>
        public TransactionDetails(string strTransactionNo, string strTransactionType, string strConString)
        {
            foreach (DataRow drOrder in MFManager.Fill(strConString,
                "SELECT * FROM MFTransaction WHERE TransactionNo = @p0 AND TransactionType = @p1",
                strTransactionNo, strTransactionType).ResponseDataset.Tables[0].Rows)
            {
                TransactionSeqNo = strTransactionNo;
                // A direct string cast throws if the column holds a database NULL, so each of
                // these columns must have a value.
                SchemeCode = (string)drOrder["SchemeCode"];
                AMCCode = (string)drOrder["AMCCode"];
                UserId = (string)drOrder["UserId"];
                GroupId = (string)drOrder["GroupId"];
                FolioNo = (string)drOrder["FolioNo"];
                AllocationMode = (string)drOrder["AllocationMode"];
                Amount = Convert.ToDouble(drOrder["Amount"]);
            }
        }
    }

    public static class MFManager
    {
        /// <summary>
        /// ResponseStatus becomes true only after the adapter returns, so a failing statement
        /// throws rather than returning a false status. The UPDATE and INSERT in SaveTransaction
        /// also run through here.
        /// </summary>
        internal static GenericResponse Fill(string strConString, string strSql, params object[] objValues)
        {
            GenericResponse objResponse = new GenericResponse();
            using (SqliteConnection objConnection = new SqliteConnection(strConString))
            {
                SqliteCommand objCommand = new SqliteCommand(strSql, objConnection);
                // Argument i binds to @pi, so the argument order must match the placeholder
                // numbers: three arguments bind @p0, @p1 and @p2. One placeholder may appear twice
                // in the SQL, as @p3 does in GetUserAMCDetails.
                for (int i = 0; i < objValues.Length; i++)
                {
                    objCommand.Parameters.AddWithValue("@p" + i, objValues[i]);
                }
                new SqliteDataAdapter(objCommand).Fill(objResponse.ResponseDataset);
            }
            objResponse.ResponseStatus = true;
            return objResponse;
        }

        public static GenericResponse GetSchemeDetails(int intType, string strSchemeCode, string strTransactionType, string strConString, string strXPlazaGroupId)
        {
            // Table 0 is empty when the scheme code is unknown, which SaveTransaction reports as
            // MF19.
            return Fill(strConString, "SELECT * FROM Scheme WHERE SchemeCode = @p0", strSchemeCode);
        }

        public static GenericResponse GetUserFolioDetails(string strUserId, string strGroupId, string strAMCCode, string strConString)
        {
            return GetUserAMCDetails(strUserId, strGroupId, 1, string.Empty, strAMCCode, string.Empty, strConString);
        }

        public static GenericResponse GetUserAMCDetails(string strUserId, string strGroupId, int intType, string strSchemeCode, string strAMCCode, string strFolioNo, string strConString)
        {
            // An empty folio number makes the @p3 test true, so every folio of that user, group
            // and AMC is returned. A null folio number is turned into empty first and does the
            // same.
            return Fill(strConString, "SELECT FolioNo FROM ClientFolio WHERE UserId = @p0 AND GroupId = @p1 AND AMCCode = @p2 AND (@p3 = '' OR FolioNo = @p3)",
                strUserId, strGroupId, strAMCCode, strFolioNo ?? string.Empty);
        }

        public static string GetLoginThruOdin(string strUserId, string strGroupId, string strConString)
        {
            // Returns the count as text, "0" when the client has no row flagged with
            // LoginThruOdin.
            return Fill(strConString, "SELECT COUNT(*) FROM Client WHERE UserId = @p0 AND GroupId = @p1 AND LoginThruOdin = 1",
                strUserId, strGroupId).ResponseDataset.Tables[0].Rows[0][0].ToString();
        }

        public static double GetAvailableBalance(string strClientId, string strGroupId, int intBalanceType, string strOMConString)
        {
            // An empty OM connection string yields 0 without running a query.
            if (strOMConString.Length == 0)
            {
                return 0;
            }
            // SQLite TOTAL gives 0.0 rather than NULL when no rows match, so the conversion always
            // receives a number.
            return Convert.ToDouble(Fill(strOMConString, "SELECT TOTAL(AvailableBalance) FROM ClientBalance WHERE ClientId = @p0 AND GroupId = @p1 AND BalanceType = @p2",
                strClientId, strGroupId, intBalanceType).ResponseDataset.Tables[0].Rows[0][0]);
        }

        public static GenericResponse GetGroupIds(string strConString)
        {
            return Fill(strConString, "SELECT DISTINCT GroupId FROM Client ORDER BY GroupId");
        }

        public static GenericResponse SaveTransaction(TransactionDetails objDetails, string strStatus, string strConString)
        {
            // The scheme lookup's response is also the result, so callers get the scheme rows in
            // ResponseDataset along with any messages.
            GenericResponse objResponse = GetSchemeDetails(1, objDetails.SchemeCode, objDetails.TransactionType, strConString, null);
            DataRowCollection drcScheme = objResponse.ResponseDataset.Tables[0].Rows;

            if (drcScheme.Count == 0)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF19"));
            }
            else if (objDetails.Amount < Convert.ToDouble(drcScheme[0]["MinPurchaseAmount"]))
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF47") + " " + drcScheme[0]["MinPurchaseAmount"]);
            }
            else if (objDetails.TransactionMode == "2")
            {
                Fill(strConString, "UPDATE MFTransaction SET Amount = @p0, FolioNo = @p1, AllocationMode = @p2, Status = @p3 WHERE TransactionNo = @p4",
                    objDetails.Amount, objDetails.FolioNo, objDetails.AllocationMode, strStatus, objDetails.TransactionSeqNo);
            }
            else
            {
                Fill(strConString, "INSERT INTO MFTransaction (TransactionType, SubTransactionType, UserId, GroupId, SchemeCode, AMCCode, FolioNo, AllocationMode, Amount, Status) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                    objDetails.TransactionType, objDetails.SubTransactionType, objDetails.UserId, objDetails.GroupId, objDetails.SchemeCode,
                    objDetails.AMCCode, objDetails.FolioNo, objDetails.AllocationMode, objDetails.Amount, strStatus);
            }

            // True exactly when no check added a message; the write branches add none.
            objResponse.ResponseStatus = objResponse.Messages.Count == 0;
            return objResponse;
        }
    }
}

<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><title>Mutual Fund - Scheme Lookup</title></head>
<body>
<form method="get" action="frmPurchaseTransaction.aspx">
    Scheme code <input name="SchemeCode" /> AMC code <input name="AMCCode" />
    <button type="submit">Purchase</button>
</form>
</body>
</html>

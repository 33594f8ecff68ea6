<%@ Page Language="C#" Inherits="_RMSQSRequest" %>

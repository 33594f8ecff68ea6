<%@ Page AutoEventWireup="true" EnableSessionState="ReadOnly" 
    ValidateRequest="true" CodeFile="Charts.aspx.cs" 
    Inherits="Compressed" Language="C#" %>

<%@ Page AutoEventWireup="true" EnableSessionState="ReadOnly" 
    ValidateRequest="true" 
    Inherits="Compressed" Language="C#" %>

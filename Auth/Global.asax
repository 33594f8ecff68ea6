<%@ Application ClassName="AuthServiceApplication" Inherits="ASP.global_asax" Language="C#" %>

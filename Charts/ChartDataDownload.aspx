<%@ Page Language="C#" Inherits="ChartDataDownload" %>

<%@ Page Language="C#" Inherits="com.belrabex.servlet.CaldaRaService" %>

<%@ Application Codebehind="Global.asax.cs" Inherits="Aurora.Global" Language="C#" %>

<%@ WebService Language="C#" CodeBehind="Registracion_webService.asmx.cs" Class="PeldeTra_ws.Registracion_webService" %>

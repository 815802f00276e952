<%@ Application Codebehind="src/Cysatix/WebApiApplication.cs" Inherits="REST.Cysatix.WebApiApplication" Language="C#" %>

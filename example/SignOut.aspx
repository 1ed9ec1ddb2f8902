<%@ Page Language="C#" %>
<%-- Sign-out: TerminateSession clears the cookies and redirects to the SignInPageUrl web setting. --%>
<% PresentationServiceLocator.Current.GetImplementation<IAuthenticationProvider>().TerminateSession(); %>

/*
 * Renders the student list through a Razor template and prints the result from an off-screen
 * Chromium browser. GenerateReport compiles the template with the students as model and loads the
 * HTML into the browser. The browser's frame-load-end event then triggers printing. The browser
 * and Cef are created in the constructor and torn down in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CefSharp;
using CefSharp.OffScreen;
using RazorEngine;
using Drabevex.BagorMolot.Domain;

namespace Drabevex.BagorMolot.Core
{
    public class HtmlReportService : IReportService

    {
        private readonly ChromiumWebBrowser browser;
        private readonly string templateFile = AppDomain.CurrentDomain.BaseDirectory + @"Resources\Templates\Report.cshtml";

        public HtmlReportService()
        {
            Cef.Initialize(new CefSettings());

            browser = new ChromiumWebBrowser("", new BrowserSettings {DefaultEncoding = "utf-16"});
            browser.FrameLoadEnd += LoadingState;
        }

        public void GenerateReport(IEnumerable<Student> students)
        {
            // The template is read from disk on every call, from a path under the application base
            // directory.
            string currentTemplate = File.ReadAllText(templateFile);
            // The model type passed is the runtime type of the sequence, so the template compiles
            // against that concrete type under the key "templateKey".
            string resultHtml = Engine.Razor.RunCompile(currentTemplate, "templateKey", students.GetType(), students);
            browser.LoadHtml(resultHtml, " https://myfakeurl.com", Encoding.Unicode);
        }

        public void Dispose()
        {
            browser.FrameLoadEnd -= LoadingState;
            browser?.Dispose();
            Cef.Shutdown();
        }

        /// <summary>
        /// Runs whenever a frame finishes loading, so loading report HTML leads to printing the
        /// rendered page.
        /// </summary>
        private void LoadingState(object sender, EventArgs eventArgs)
        {
            browser.Print();
        }
    }
}

/*
 * Looks up message templates by key in a collection built from an English resource and fills in
 * arguments with string.Format. It either returns the text or shows it in a message box owned by
 * the main form, using the buttons and icon stored with that message.
 */
using Quaneno.QSound.Properties;
using Quaneno.QSound.Util;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaneno.QSound.Service;

class MessageService {
    static MessageCollection colleciton;

    static MessageService() {
        colleciton = new MessageCollection(new Dictionary<string, string> {
            { "en-US", Properties.Resources.Quaneno_QSound_Message_en_US }, 
        });
    }

    public static string GetMessage(string key, params object[] args) {
        string message;
        try {
            message = string.Format(colleciton.Messages[key].Text, args);
        } catch (Exception ex) {
            throw ex;
        }

        return message;
    }

    public static DialogResult Show(string key, params object[] args) {
        QuanenoMessage m;
        try {
            m = colleciton.Messages[key];
            return ShowDialog(string.Format(m.Text, args), m.Buttons, m.Icon);
        } catch (Exception ex) {
            throw ex;
        }

    }

    public static DialogResult ShowDialog(string Mes, MessageBoxButtons Buttons = MessageBoxButtons.OK, MessageBoxIcon Icon = MessageBoxIcon.Error) {
        // When called from another thread, the method re-runs itself on the main form's UI thread
        // through Invoke. There InvokeRequired is false, so that call falls through to
        // MessageBox.Show and its result is returned.
        if (FormSingleton.MainForm.InvokeRequired) {
            return (DialogResult)FormSingleton.MainForm.Invoke(new Func<string, MessageBoxButtons, MessageBoxIcon, DialogResult>(ShowDialog), Mes, Buttons, Icon);
        }
        return MessageBox.Show(FormSingleton.MainForm, Mes, "Q-Sound", Buttons, Icon);
    }


}

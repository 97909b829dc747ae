// Readies the best bet form for a document target: the value is a document id, as the explorer shows it.
function jalrelixDocumentTarget(form) {
    form.BestbetTargetType.value = 'DocumentSelector';
    form.BestbetTargetValue.placeholder = 'Document id';
}

// Clicking a heading with the class "toggle" shows or hides what follows it.
document.addEventListener('click', function (event) {
    var heading = event.target.closest('.toggle');
    if (heading && heading.nextElementSibling) {
        var next = heading.nextElementSibling;
        next.style.display = next.style.display === 'none' ? '' : 'none';
    }
});
